using UnityEngine;

public class PlatformDependentObject : MonoBehaviour
{
	public bool isAndroid;
	public bool isIOS;

	void Start ()
	{
		// Only isAndroid decides visibility; without it the object is deactivated at start.
		if(!isAndroid)
			gameObject.SetActive(false);
	}
}
