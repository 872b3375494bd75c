// Stand-in for the Heyzap ads plug-in: videos play at once and complete; banners and interstitials print what they show.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int flags)
        {
            Debug.Log("Heyzap: started for publisher " + publisherId + " (flags " + flags + ")");
        }

        public static void ShowMediationTestSuite()
        {
            Debug.Log("Heyzap: showing the mediation test suite");
        }
    }

    /// <summary>
    /// A rewarded video is available once fetched; like a network that refills its cache, it stays
    /// available after being shown.
    /// </summary>
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static bool fetched;
        static AdDisplayListener listener;

        public static void Fetch()
        {
            fetched = true;
        }

        public static bool IsAvailable()
        {
            return fetched;
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Show()
        {
            if (!fetched)
            {
                Debug.Log("Heyzap: no rewarded video fetched");
                return;
            }
            Debug.Log("Heyzap: showing a rewarded video, watched to the end");
            if (listener != null)
            {
                // Only the completion state is sent, with an empty tag; the real SDK also reports
                // its show and hide states around a rewarded video.
                listener("incentivized_result_complete", string.Empty);
            }
        }
    }

    public static class HZVideoAd
    {
        static bool fetched;

        public static void Fetch()
        {
            fetched = true;
        }

        public static bool IsAvailable()
        {
            return fetched;
        }

        public static void Show()
        {
            Debug.Log(fetched ? "Heyzap: showing a video" : "Heyzap: no video fetched");
        }
    }

    public static class HZInterstitialAd
    {
        public static void Show()
        {
            Debug.Log("Heyzap: showing an interstitial");
        }
    }

    public class HZBannerShowOptions
    {
        public string Position;
    }

    public static class HZBannerAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            Debug.Log("Heyzap: showing a banner at " + options.Position);
            if (listener != null)
            {
                listener("loaded", string.Empty);
            }
        }

        public static void Hide()
        {
            Debug.Log("Heyzap: hiding the banner");
        }
    }
}
