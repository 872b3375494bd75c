using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class InitController : MonoBehaviour {
    public Image logo;
    public RectTransform pigNose;
    public LoadingMenuController loadingMenu;

	// Use this for initialization
	IEnumerator Start(){
        GameConfig.instance.UpdateForcedBPM();

#if UNITY_IOS
        LifeboatPlugin.ResetNotifications();
#endif

        yield return null;
	}
}
