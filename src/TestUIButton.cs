/*
 * Logs "OnClick" whenever its public OnClick handler is invoked, such as by a UI button.
 */
using UnityEngine;

public class TestUIButton:MonoBehaviour
{
	void Start()
	{
		
	}

	void Update()
	{
		
	}

	public void OnClick()
	{
		Debug.Log("OnClick");
	}
}
