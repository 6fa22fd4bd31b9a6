using UnityEngine;

/// <summary>
/// The number of competition matches the user has played, kept across sessions (ads wait for it).
/// </summary>
public static class MatchesCounter
{
    private const string MatchesCountKey = "MATCHES_COUNT";

    public static int MatchesCount
    {
        get { return PlayerPrefs.GetInt(MatchesCountKey); }
    }

    public static void IncrementMatches()
    {
        PlayerPrefs.SetInt(MatchesCountKey, MatchesCount + 1);
    }
}
