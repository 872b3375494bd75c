/*
 * Heyzap ad SDK test screen: Start starts the SDK and fetches a video ad, and OnGUI draws three
 * stacked buttons that open the mediation test suite, show an interstitial, or show the video.
 */
using UnityEngine;

using Heyzap;

public class TestHeyzap:MonoBehaviour
{
    void Start()
    {
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        HZVideoAd.Fetch();
    }

    void OnGUI()
    {    float posY = 0;
        
        if (GUI.Button(new Rect(0, 0, Screen.width * 0.4f, Screen.height * 0.2f), "Test Suite"))
        {
            Heyzap.HeyzapAds.ShowMediationTestSuite();
        }

         // Each button is 20% of screen height and the step is 25%, leaving a 5% gap.
         posY += Screen.height * 0.25f;
        if (GUI.Button(new Rect(0, posY, Screen.width * 0.4f, Screen.height * 0.2f), "Show Takeover"))
        {
            Heyzap.HZInterstitialAd.Show();
        }
        posY += Screen.height * 0.25f;
        if (GUI.Button(new Rect(0, posY, Screen.width * 0.4f, Screen.height * 0.2f), "Show Video"))
        {
            Debug.Log("HZVideoAd.IsAvailable(): " + HZVideoAd.IsAvailable());
            // Show is skipped while no video is available.
            if (HZVideoAd.IsAvailable())
            {
                HZVideoAd.Show();
            }
        }     
    }
}
