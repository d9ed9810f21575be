// Stand-in for the GooglePlayGames plug-in and UnityEngine.Social (a sign-in service, not
// rebuilt): sign-in succeeds; achievements, steps and scores are printed and kept for this run;
// the leaderboard and achievement screens are printed; LoadScores answers from the kept scores.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        string leaderboardID { get; }
        long value { get; }
        int rank { get; }
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get { return PlayGamesPlatform.Instance; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            PlayGamesPlatform.Instance.Achievements[achievementID] = progress;
            Debug.Log("Social: achievement " + achievementID + " " + progress + "%");
            // Progress is only stored and logged, and the callback always gets true; the Play
            // Games plug-in can report failure by passing false.
            callback(true);
        }

        /// <summary>
        /// The board keeps the best score reported to it.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            if (!PlayGamesPlatform.Instance.Scores.TryGetValue(board, out best) || score > best)
                PlayGamesPlatform.Instance.Scores[board] = score;
            Debug.Log("Social: score " + score + " to " + board);
            callback(true);
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ILocalUser
    {
        class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public int rank { get; set; }
        }

        bool authenticated;
        internal readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        internal readonly Dictionary<string, int> Steps = new Dictionary<string, int>();
        internal readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance { get; private set; }
        public static bool DebugLogEnabled;

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (Instance == null)
                Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            InitializeInstance(null);
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in always succeeds at once, with no user prompt, while the real plug-in can
            // call back with false.
            authenticated = true;
            Debug.Log("PlayGames: signed in");
            callback(true);
        }

        public bool IsAuthenticated() { return authenticated; }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            int done;
            Steps.TryGetValue(achievementID, out done);
            Steps[achievementID] = done + steps;
            Debug.Log("PlayGames: achievement " + achievementID + " steps " + Steps[achievementID]);
            callback(true);
        }

        /// <summary>
        /// These only log a line; no leaderboard or achievement screen opens, as it would with the
        /// plug-in.
        /// </summary>
        public void ShowLeaderboardUI() { Debug.Log("PlayGames: all leaderboards shown"); }
        public void ShowLeaderboardUI(string leaderboardId) { Debug.Log("PlayGames: leaderboard " + leaderboardId + " shown"); }
        public void ShowAchievementsUI() { Debug.Log("PlayGames: achievements shown"); }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            long best;
            var data = new LeaderboardScoreData { Valid = true, Scores = new IScore[0] };
            if (Scores.TryGetValue(leaderboardId, out best))
            {
                // Only the kept best score comes back, at rank 1, whatever start, row count,
                // collection or time span was asked for.
                data.PlayerScore = new Score { leaderboardID = leaderboardId, value = best, rank = 1 };
                data.Scores = new[] { data.PlayerScore };
            }
            data.ApproximateCount = (ulong)data.Scores.Length;
            callback(data);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { TopScores, PlayerCentered }
    public enum LeaderboardCollection { Public, Social }
    public enum LeaderboardTimeSpan { Daily, Weekly, AllTime }

    public class LeaderboardScoreData
    {
        public bool Valid { get; internal set; }
        public ulong ApproximateCount { get; internal set; }
        public IScore[] Scores { get; internal set; }
        public IScore PlayerScore { get; internal set; }
    }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}
