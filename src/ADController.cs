/*
 * Wraps the Heyzap ads SDK in static calls: Init starts the SDK, fetches a rewarded video and
 * hooks the two display listeners, and after that banner, interstitial and video calls work from
 * anywhere. Banner and interstitial calls do nothing for premium players, but video calls do not
 * check premium. Video results reach the game through onVideoADCompleted, and isShowingBanner lets
 * the banner listener hide again a banner that loads after it was asked to hide.
 */
using UnityEngine;

public class ADController : MonoBehaviour {

    #region static 

    /// <summary>
    /// Receives true when a rewarded video is watched to the end and false when it is left early;
    /// other ad states are not passed on.
    /// </summary>
    public static System.Action<bool> onVideoADCompleted;
    static bool isShowingBanner = false;

    #endregion


	// Use this for initialization
	void Awake ()
	{
        Init();
    }

    public static void Init()
    {
        Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
        Heyzap.HZIncentivizedAd.Fetch();
        Heyzap.HZIncentivizedAd.SetDisplayListener(OnHZIncentivizedAdFinished);

        Heyzap.HZBannerAd.SetDisplayListener(OnHZBannerAdFinished);
    }

    public static void ShowBannerAd(string position = "bottom")
    {
        Debug.Log("ShowBannerAd");
        if (GameData.isPremium)
            return;

        isShowingBanner = true;
        Heyzap.HZBannerAd.ShowWithOptions(new Heyzap.HZBannerShowOptions() { Position = position });
    }

    public static void HideBannerAd()
    {
        Debug.Log("HideBannerAd");
        if (GameData.isPremium)
            return;

        isShowingBanner = false;
        Heyzap.HZBannerAd.Hide();
    }

    public static void ShowInterstitial()
    {
        Debug.Log("ShowInterstitial");
        if (GameData.isPremium)
            return;

        Heyzap.HZInterstitialAd.Show();
    }

    public static bool isHasVideo { get { return Heyzap.HZIncentivizedAd.IsAvailable(); } }
    public static void ShowVideo()
    {
        Heyzap.HZIncentivizedAd.Show();
    }

    static void OnHZIncentivizedAdFinished(string adState, string adTag)
    {
        Debug.Log("OnHZIncentivizedAdFinished "+adState);
        if(onVideoADCompleted != null)
        {
            if (adState.Equals("incentivized_result_complete"))
            {
                onVideoADCompleted(true);
            }
            else if (adState.Equals("incentivized_result_incomplete"))
            {
                onVideoADCompleted(false);
            }
        }
    }

    static void OnHZBannerAdFinished(string adState, string adTag)
    {
        Debug.Log("OnHZBannerAdFinished " + adState+" "+isShowingBanner);
        // A banner that finishes loading while the flag says hidden, such as one requested and
        // then hidden before the load came back, is hidden again.
        if(adState.Equals("loaded") && isShowingBanner == false)
        {
            HideBannerAd();
        }
    }
}
