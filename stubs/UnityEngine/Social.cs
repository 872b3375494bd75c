// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a local platform with one signed-in user.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's ILocalUser, which extends IUserProfile, also has userName, friends and underage;
    /// this stub keeps only these three members.
    /// </summary>
    public interface ILocalUser
    {
        string id { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    /// <summary>
    /// Unity's IScore also carries leaderboardID, userID, date, formattedValue and a ReportScore
    /// method; here a score is only a value and a rank.
    /// </summary>
    public interface IScore
    {
        long value { get; }
        int rank { get; }
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }

    /// <summary>
    /// Unity's ILeaderboard also exposes scores, range, timeScope, title, maxRange and loading;
    /// this stub keeps only the id and the local user's score.
    /// </summary>
    public interface ILeaderboard
    {
        string id { get; set; }
        IScore localUserScore { get; }
        void SetUserFilter(string[] userIDs);
        void LoadScores(Action<bool> callback);
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Scores (best per leaderboard) and achievement progress (highest per achievement) are kept
    /// for the run; reports and loads fail while the local user is not signed in.
    /// </summary>
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();
        static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        static readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static ILeaderboard CreateLeaderboard()
        {
            return new Leaderboard();
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                long best;
                if (!bestScores.TryGetValue(board, out best) || score > best)
                {
                    bestScores[board] = score;
                }
                Debug.Log("Social: score " + score + " reported to " + board);
            }
            else
            {
                Debug.Log("Social: score " + score + " not reported to " + board + ", not signed in");
            }
            Callback(callback, ok);
        }

        public static void ReportProgress(string achievementId, double percent, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                double old;
                if (!progress.TryGetValue(achievementId, out old) || percent > old)
                {
                    progress[achievementId] = percent;
                }
                Debug.Log("Social: achievement " + achievementId + " progress " + percent + "% reported");
            }
            else
            {
                Debug.Log("Social: achievement " + achievementId + " not reported, not signed in");
            }
            Callback(callback, ok);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] achievements = progress.Select(p => (IAchievement)new Achievement(p.Key, p.Value)).ToArray();
            if (callback != null)
            {
                callback(user.authenticated ? achievements : new IAchievement[0]);
            }
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements UI: " + (progress.Count == 0 ? "none" : string.Join(", ", progress.Select(p => p.Key + " " + p.Value + "%"))));
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboard UI: " + (bestScores.Count == 0 ? "no scores" : string.Join(", ", bestScores.Select(s => s.Key + " #1 " + user.id + " " + s.Value))));
        }

        static void Callback(Action<bool> callback, bool ok)
        {
            if (callback != null)
            {
                callback(ok);
            }
        }

        class LocalUser : ILocalUser
        {
            public string id { get { return "local"; } }
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("Social: local user signed in");
                Callback(callback, true);
            }
        }

        class Score : IScore
        {
            public long value { get; set; }
            public int rank { get; set; }
        }

        class Achievement : IAchievement
        {
            public string id { get; private set; }
            public double percentCompleted { get; private set; }
            public bool completed { get { return percentCompleted >= 100; } }

            public Achievement(string id, double percentCompleted)
            {
                this.id = id;
                this.percentCompleted = percentCompleted;
            }
        }

        /// <summary>The local user is the only player, so a best score ranks 1; no score yet ranks 0.</summary>
        class Leaderboard : ILeaderboard
        {
            public string id { get; set; }
            public IScore localUserScore { get; private set; }

            public Leaderboard()
            {
                localUserScore = new Score();
            }

            /// <summary>
            /// This stub discards the filter, whereas Unity's leaderboards keep the given user IDs
            /// to limit which scores LoadScores fetches.
            /// </summary>
            public void SetUserFilter(string[] userIDs)
            {
                // Only the local user has scores here, so every filter selects the same entry.
            }

            public void LoadScores(Action<bool> callback)
            {
                if (user.authenticated)
                {
                    long best;
                    bool hasScore = bestScores.TryGetValue(id, out best);
                    localUserScore = new Score { value = best, rank = hasScore ? 1 : 0 };
                }
                Callback(callback, user.authenticated);
            }
        }
    }
}
