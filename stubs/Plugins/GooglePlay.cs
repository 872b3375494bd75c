// Stand-in for Google Play Games (PlayGamesPlatform, the Com.Google.Android.Gms types the src fragments name) and GKAchievementReporter.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static void Activate()
        {
            Debug.Log("PlayGamesPlatform: activated as the social platform");
        }
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class PendingResult<R>
    {
    }

    public class GoogleApiClient
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject
    {
    }
}

public static class GKAchievementReporter
{
    /// <summary>Progress is a percentage (100 = unlocked); it goes to the active social platform.</summary>
    public static void ReportAchievement(string id, float progress, bool showsCompletionBanner)
    {
        Social.ReportProgress(id, progress, success =>
        {
            if (success && showsCompletionBanner && progress >= 100f)
            {
                Debug.Log("GKAchievementReporter: banner \"achievement " + id + " completed\"");
            }
        });
    }
}
