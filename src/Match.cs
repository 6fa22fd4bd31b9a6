/*
 * Models one match between a home and a guest team and settles it in one of three ways: from the
 * two teams' levels with random scores, from levels alone for play-off rounds, or from a given
 * result and score. Every path calls HandleMatchResult, which adds matches, wins, losses, draws
 * and points to the team objects themselves, so simulating the same match twice counts it twice.
 * Results are stated from the home team's side.
 */
using System;
using UnityEngine;
using Random = System.Random;

[Serializable]
public class Match<T> where T : TeamModel
{
    public const int TeamsInMatch = 2;
    private const int ScoreUpperLimit = 5;

    public Match(T homeTeam, T guestTeam)
    {
        HomeTeam = homeTeam;
        GuestTeam = guestTeam;
        HomeScore = 0;
        GuestScore = 0;
        Result = MatchResult.None;
    }

    public T HomeTeam { get; private set; }
    public T GuestTeam { get; private set; }
    public MatchResult Result { get; private set; }

    public int HomeScore { get; private set; }
    public int GuestScore { get; private set; }

    public void SimulateMatch()
    {
        GenerateMatchResult(HomeTeam, GuestTeam);
        HandleMatchResult();
        GenerateScores();
    }

    /// <summary>
    /// This overload never generates scores, so HomeScore and GuestScore keep their earlier values,
    /// zero for a new match.
    /// </summary>
    public void SimulateMatch(bool inPlayOff)
    {
        GenerateMatchResult(HomeTeam, GuestTeam, inPlayOff);
        HandleMatchResult();
    }

    /// <summary>
    /// A result outside Won, Lose and Draw, including None, makes HandleMatchResult throw after
    /// Result is already stored and before the score is set.
    /// </summary>
    public void SimulateMatch(MatchResult matchResult, int homeScore, int guestScore)
    {
        Result = matchResult;
        HandleMatchResult();
        SetScore(homeScore, guestScore);
    }

    private void SetScore(int homeScore, int guestScore)
    {
        HomeScore = homeScore;
        GuestScore = guestScore;
    }

    private void GenerateScores()
    {
        GenerateScoreByResult(Result);
    }

    private void GenerateScoreByResult(MatchResult result)
    {
        var score1 = GetRandomScore();
        var score2 = GetRandomScore();

        // Equal rolls are split so Won and Lose always have a strict winner; for rolls of 2 and 2,
        // score1 becomes 3, giving 3:2 for Won, 2:3 for Lose and 3:3 for Draw. The bump can push a
        // score to 5, one above the largest roll.
        if (score1 == score2)
        {
            score1++;
        }

        switch (result)
        {
            case MatchResult.Won:
                HomeScore = Math.Max(score1, score2);
                GuestScore = Math.Min(score1, score2);
                break;
            case MatchResult.Lose:
                HomeScore = Math.Min(score1, score2);
                GuestScore = Math.Max(score1, score2);
                break;
            case MatchResult.Draw:
                HomeScore = GuestScore = Math.Max(score1, score2);
                break;
        }
    }

    private int GetRandomScore()
    {
        return UnityEngine.Random.Range(0, ScoreUpperLimit);
    }

    private void GenerateMatchResult(T homeTeam, T guestTeam)
    {
        MatchResult result;

        var homeTeamLevel = homeTeam.Level;
        var guestTeamLevel = guestTeam.Level;

        if (homeTeamLevel > guestTeamLevel)
        {
            result = MatchResult.Won;
        }
        else
        {
            result = homeTeamLevel < guestTeamLevel ? MatchResult.Lose : MatchResult.Draw;
        }

        RandomizeExistingResult(homeTeam, guestTeam, result);
    }

    private void RandomizeExistingResult(T homeTeam, T guestTeam, MatchResult result)
    {
        // When the level-based result's integer value equals the guest level clamped to 0..2, it
        // is replaced by the home level clamped to 0..2 cast to MatchResult; any other result
        // passes through unchanged.
        Result = (int)result == Mathf.Clamp(guestTeam.Level, 0, 2)
            ? (MatchResult)Mathf.Clamp(homeTeam.Level, 0, 2)
            : result;
    }

    private void GenerateMatchResult(T homeTeam, T guestTeam, bool inPlayOffMode)
    {
        var homeTeamLevel = homeTeam.Level;
        var guestTeamLevel = guestTeam.Level;
        // Equal levels give Lose here, since this path has no draw outcome of its own.
        var result = homeTeamLevel > guestTeamLevel ? MatchResult.Won : MatchResult.Lose;
        RandomizeExistingResult(homeTeam, guestTeam, result);
    }

    private void HandleMatchResult()
    {
        switch (Result)
        {
            case MatchResult.Won:
                HandleVictory(HomeTeam);
                HandleDefeat(GuestTeam);
                break;
            case MatchResult.Lose:
                HandleVictory(GuestTeam);
                HandleDefeat(HomeTeam);
                break;
            case MatchResult.Draw:
                HandleTeamDraw(HomeTeam);
                HandleTeamDraw(GuestTeam);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private static void HandleVictory(T team)
    {
        team.Points += CupParameters.WinPoints;
        team.Matches += 1;
        team.Won += 1;
    }

    /// <summary>
    /// A defeat adds no points.
    /// </summary>
    private static void HandleDefeat(T team)
    {
        team.Matches += 1;
        team.Lose += 1;
    }

    private static void HandleTeamDraw(T team)
    {
        team.Matches += 1;
        team.Points += CupParameters.DrawPoints;
        team.Draw += 1;
    }

    public static MatchResult ReverseMatchResult(MatchResult matchResult)
    {
        switch (matchResult)
        {
            case MatchResult.Won:
                return MatchResult.Lose;
            case MatchResult.Lose:
                return MatchResult.Won;
            case MatchResult.Draw:
                return MatchResult.Draw;
            case MatchResult.None:
                break;
            default:
                throw new ArgumentOutOfRangeException("matchResult", matchResult, null);
        }
        return MatchResult.None;
    }
}
