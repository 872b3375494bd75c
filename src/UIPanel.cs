using UnityEngine;

/// <summary>
/// An empty component, useful only as a marker on panel objects.
/// </summary>
public class UIPanel : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
