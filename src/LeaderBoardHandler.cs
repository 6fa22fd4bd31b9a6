using UnityEngine;

/// <summary>
/// Posts the player's total score to the leaderboard of the signed-in game services.
/// </summary>
public static class LeaderBoardHandler
{
    private const string TotalScoreLeaderBoardId = "TotalScore";

    /// <summary>
    /// Called with the points just added; the leaderboard takes the total they make.
    /// </summary>
    public static void UpdateLeaderBoard(int addedScore)
    {
        var totalScore = PlayerStatisticsHandler.PlayerStatistics.TotalScore;
        Social.ReportScore(totalScore, TotalScoreLeaderBoardId, success =>
            Debug.Log($"[LeaderBoardHandler][UpdateLeaderBoard]+{addedScore}, total {totalScore} reported: {success}"));
    }

    public static void ShowLeaderBoardUI()
    {
        if (!Social.localUser.authenticated)
        {
            Debug.Log("[LeaderBoardHandler][ShowLeaderBoardUI]not signed in");
            return;
        }
        Social.ShowLeaderboardUI();
    }
}
