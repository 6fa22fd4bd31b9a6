/*
 * Serializable record of the player's totals, currency and current tournaments, which
 * PlayerStatisticsHandler saves and loads as a whole.
 */
using System;

[Serializable]
public class PlayerStatistics
{

    #region Base Statistics for ALL competitions

    public int TotalScore;

    public int Participations;

    public int ScoredGoals;

    public int MatchVictories;

    public int TournamentVictories;

    public int SecondPlaces;

    public int Shots;

    public int Misses;

    /// <summary>
    /// Percentage set by PlayerStatisticsHandler.UpdateAccuracy.
    /// </summary>
    public int Accuracy;

    #endregion

    public int Points;

    public int CurrencyCount;


    public Tournament CurrentCupTournament;

    public Tournament CurrentLeageTournament;
}
