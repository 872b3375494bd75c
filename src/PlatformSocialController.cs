/*
 * Wraps Unity's Social API, backed by Google Play Games, to sign in, report scores and
 * achievements, and open the leaderboard and achievement screens. Login creates the leaderboard
 * object that LoadLeaderboard and the callbacks use, so it must run before them. A show request
 * made while signed out sets a pending flag and logs in. On success, OnAuthenticated pushes the
 * top score and each unlocked achievement, loads the player's rank and opens whichever screen was
 * pending. Rank results reach other code through the onLeaderboardRankReceived event.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;

public class PlatformSocialController : MonoBehaviour
{
    public const string leaderboardID = "YOUR_LEADERBOARD_ID";
    public static Action<int> onLeaderboardRankReceived;
    static ILeaderboard topScoreLeaderboard;
    static bool isPendingShowLeaderboard, isPendingShowAchievement;

    void Awake() {
        Init();
    }

    public static void Init() {
        // Activate makes PlayGamesPlatform the provider behind Social, so it has to come before
        // any Social call.
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    public static void Login() {
        topScoreLeaderboard = Social.CreateLeaderboard();
        topScoreLeaderboard.id = leaderboardID;
        Social.localUser.Authenticate(OnAuthenticated);
    }

    public static void LoadAchievement() {
        Social.LoadAchievements(OnLoadedAchievement);
    }

    public static void LoadLeaderboard() {
        Debug.Log("LoadLeaderboard");
        topScoreLeaderboard.LoadScores(OnLoadedLeaderboard);
    }

    public static void ShowAchievement() {
        // Cleared first, so a flag stays set only for a request that actually starts a login.
        isPendingShowAchievement = false;
        Debug.Log(Social.localUser.authenticated);
        if (!Social.localUser.authenticated) {
            isPendingShowAchievement = true;
            Login();
        }
        else {
            Social.ShowAchievementsUI();
        }
    }

    public static void ShowLeaderboard() {
        isPendingShowLeaderboard = false;
        if (!Social.localUser.authenticated) {
            isPendingShowLeaderboard = true;
            Login();
        }
        else {
            Social.ShowLeaderboardUI();
        }
    }

    public static void ReportScore(int score) {
        Social.ReportScore(score, leaderboardID, OnReportedScore);
    }

    public static void ReportAchievement(string achvID, float progress) {
        Debug.Log("ReportAchievement " + achvID);
        GKAchievementReporter.ReportAchievement(achvID, progress, true);
    }

    public static void OnAuthenticated(bool isSuccess) {
        if (isSuccess) {
            GameData.isLoginedPlatformSocial = true;
            ReportScore(GameData.topScore);
            List<AchievementInfo> achvInfos = Helper.ReadAchievementData();
            for (int j = 0; j < achvInfos.Count; j++) {
                // Achievements are looked up by their own code but reported under their Google
                // code, at full progress.
                if (GameData.IsAchievementUnlocked(achvInfos[j].code)) {
                    ReportAchievement(achvInfos[j].code_google, 100.0f);
                }
            }
            // Filters the load to the signed-in player so that localUserScore holds that player's
            // rank.
            topScoreLeaderboard.SetUserFilter(new string[] { Social.localUser.id });
            topScoreLeaderboard.LoadScores(OnLoadedLeaderboard);

            // If both flags are set, achievements win. The repeated call now finds the user
            // authenticated and opens the screen directly.
            if (isPendingShowAchievement) {
                ShowAchievement();
            }
            else if (isPendingShowLeaderboard) {
                ShowLeaderboard();
            }
        }

        // Also reached on failure, so a failed login drops the pending request rather than opening
        // the screen at a later sign-in.
        isPendingShowLeaderboard = isPendingShowAchievement = false;
    }

    public static void OnLoadedAchievement(IAchievement[] achievements) {

    }

    public static void OnLoadedLeaderboard(bool isSuccess) {
        // A player with no score on the board has no localUserScore, so no rank.
        if (!isSuccess || topScoreLeaderboard.localUserScore == null) {
            return;
        }
        Debug.Log("OnLoadedLeaderboard");
        Debug.Log("score: " + topScoreLeaderboard.localUserScore.value + " " + topScoreLeaderboard.localUserScore.rank);
        if (onLeaderboardRankReceived != null) {
            onLeaderboardRankReceived(topScoreLeaderboard.localUserScore.rank);
        }
    }

    public static void OnReportedScore(bool isSuccess) {
        Debug.Log("OnReportedScore " + isSuccess);
        // A successful report reloads the board, so listeners receive the rank that reflects the
        // new score.
        if (isSuccess) {
            LoadLeaderboard();
        }
    }

    public static void OnReportedProgress(bool isSuccess) {
        Debug.Log("OnReportedProgress " + isSuccess);
    }
}
