using UnityEngine;

public class PlatformDependentObject : MonoBehaviour
{
	public bool isAndroid;
	public bool isIOS;

	void Start ()
	{
		// The flag of the platform built for decides visibility; without it the object is
		// deactivated at start.
#if UNITY_IOS
		if(!isIOS)
#else
		if(!isAndroid)
#endif
			gameObject.SetActive(false);
	}
}
