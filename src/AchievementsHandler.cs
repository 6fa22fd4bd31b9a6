using System;
using UnityEngine;

public enum AchievementType
{
    Score,
    MatchVictories,
    TournamentVictories
}

/// <summary>
/// Unlocks the achievement of each count reached (e.g. the 10th goal unlocks "Score_10") and shows
/// the achievements through the signed-in game services.
/// </summary>
public static class AchievementsHandler
{
    private static readonly int[] Thresholds = { 1, 10, 50, 100, 500 };

    public static void ParseAchievements(AchievementType achievementType, int value)
    {
        if (Array.IndexOf(Thresholds, value) < 0)
        {
            return;
        }
        var achievementId = achievementType + "_" + value;
        Social.ReportProgress(achievementId, 100.0, success =>
            Debug.Log($"[AchievementsHandler][ParseAchievements]{achievementId} reported: {success}"));
    }

    public static void ShowAchievementsUI()
    {
        if (!Social.localUser.authenticated)
        {
            Debug.Log("[AchievementsHandler][ShowAchievementsUI]not signed in");
            return;
        }
        Social.ShowAchievementsUI();
    }
}
