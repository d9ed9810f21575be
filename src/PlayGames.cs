/*
 * Wraps Google Play Games sign-in, achievements and leaderboards. Init configures the client with
 * saved games, activates it and starts authentication, and the static isActive flag follows the
 * sign-in result. Each reporting and UI method except GetMyPlace does nothing while isActive is
 * false. Each picks its achievement or leaderboard ID by index from the inspector string arrays.
 */
using UnityEngine;
using GooglePlayGames;

using UnityEngine.Events;

public class PlayGames : MonoBehaviour 
{
    public static bool isActive = false;
    public delegate void PlayGamesIsReady();
    public static event PlayGamesIsReady OnPlayGamesReady;

    public string[] A_string;
    public string[] StepA_string;
    public string[] S_string;                 
    
    
    public void Init()
    {
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();

        // Reporting waits for this callback; isActive stays false until a sign-in succeeds.
        Social.localUser.Authenticate((bool success) =>
        {
            isActive = success;
            // The same result is copied into Settings for other code to read.
            Settings.instance.GPSOK = success;
        });
    }

    public void Achivment(int achiv)
    {
        if (isActive)
        {
            // Reporting 100 percent completes the achievement in one call.
            Social.ReportProgress(A_string[achiv], 100f, (bool success) =>
            {
            });
        }
    }

    public void StepAchivment(int world)
    {
        if (isActive)
        {
            // Adds one step to the world's incremental achievement.
            PlayGamesPlatform.Instance.IncrementAchievement(StepA_string[world], 1, (bool success) =>
            {
            });
        }
    }

    public void Score(int points, int world)
    {
        if (isActive)
        {
            Social.ReportScore(points, S_string[world], (bool success) =>
            {
            });
        }
    }

    public void ShowScore()
    {
        // Opens the leaderboard for the current GameManager.World.
        if (isActive)
            PlayGamesPlatform.Instance.ShowLeaderboardUI(S_string[GameManager.World]);
    }

    public void ShowScore(int index)
    {
        if (isActive)
            PlayGamesPlatform.Instance.ShowLeaderboardUI(S_string[index]);
    }

    public void ShowAchivments()
    {
        if (isActive)
            PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    public void ShowAllLeaderboards()
    {
        if (isActive)
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    public string GetMyPlace(int level)
    {
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
            return string.Empty;


        UnityEngine.SocialPlatforms.IScore mscore = null;
        string mStatus = string.Empty;

        // Requests up to 100 all-time public scores centered on the player; the callback stores
        // the player's own score in mscore.
        PlayGamesPlatform.Instance.LoadScores(S_string[level],
        GooglePlayGames.BasicApi.LeaderboardStart.PlayerCentered,
        100,
        GooglePlayGames.BasicApi.LeaderboardCollection.Public,
        GooglePlayGames.BasicApi.LeaderboardTimeSpan.AllTime,
        (GooglePlayGames.BasicApi.LeaderboardScoreData data) =>
        {
            mStatus = "Leaderboard data valid: " + data.Valid;
            mStatus += "\n approx:" + data.ApproximateCount + " have " + data.Scores.Length;
            mscore = data.PlayerScore;
        });
        // The rank is returned only if the callback has already filled mscore when this check
        // runs; otherwise the result is an empty string.
        if (mscore == null)
            return string.Empty;
        return "Player Rank: "+mscore.rank.ToString();
    }

}
