/*
 * Holds the single in-memory PlayerStatistics and writes the whole object to "/stats.binary"
 * through a binary formatter after most changes. InitializeStatisticsData must run first, because
 * the count, getter and setter methods dereference the object without a null check. The increment
 * methods add one and save; for goals, match wins and tournament wins they also pass the new total
 * to the achievements handler. Currency changes raise OnCurrencyCountChanged before saving.
 */
using System;
using UnityEngine;

public static class PlayerStatisticsHandler
{
    public static event Action OnCurrencyCountChanged;

    private static PlayerStatistics _playerStatistics;
    public static PlayerStatistics PlayerStatistics
    {
        get { return _playerStatistics; }
    }

    private static bool _loadIsSuccess;
    private static int _rewardForVideoWatching = 100;

    public static void InitializeStatisticsData()
    {
        // Each call adds another handler, so one ad success grants the reward once for every call
        // made.
        UnityAds.OnSuccess += ProceedRewardedVideo;
        if (StatisticsExist())
        {
            LoadStatistics();
            // A file that exists but loads as null falls through here, so fresh statistics replace
            // it on disk.
            if (_loadIsSuccess)
            {
                return;
            }
        }
        _playerStatistics = new PlayerStatistics();
        SaveStatistics();
    }

    #region Increments

    public static void IncrementScoredGoals()
    {
        _playerStatistics.ScoredGoals++;
        SaveStatistics();
        // The achievements handler receives the new total; for example, the tenth goal passes 10.
        AchievementsHandler.ParseAchievements(AchievementType.Score, _playerStatistics.ScoredGoals);
    }

    public static void IncrementMatchVictories()
    {
       _playerStatistics.MatchVictories++;
        SaveStatistics();
        AchievementsHandler.ParseAchievements(AchievementType.MatchVictories, _playerStatistics.MatchVictories);
    }

    public static void IncrementTournamentVictories()
    {
        _playerStatistics.TournamentVictories++;
        SaveStatistics();
        AchievementsHandler.ParseAchievements(AchievementType.TournamentVictories, _playerStatistics.TournamentVictories);
    }

    public static void IncrementSecondPlaces()
    {
        _playerStatistics.SecondPlaces++;
        SaveStatistics();
    }

    public static void IncrementParticipations()
    {
        _playerStatistics.Participations++;
        SaveStatistics();
    }

    public static void IncrementShots()
    {
        _playerStatistics.Shots++;
        SaveStatistics();
    }

    public static void IncrementMisses()
    {
        _playerStatistics.Misses++;
        SaveStatistics();
    }
    #endregion

    /// <summary>
    /// This changes memory only; the value reaches disk the next time a method that saves runs.
    /// </summary>
    public static void UpdateAccuracy()
    {
        // Truncates, e.g. 7 goals from 9 shots gives 77. With zero shots it is 0.
        _playerStatistics.Accuracy = _playerStatistics.Shots == 0 ? 0 : (int) (100 * _playerStatistics.ScoredGoals/(_playerStatistics.Shots*1.0f));
    }

    #region Corresponding Set Methods

    /// <summary>
    /// Like UpdateAccuracy, this does not save.
    /// </summary>
    public static void SetPoints(int value)
    {
        _playerStatistics.Points = value;
    }

    public static void IncrementTotalScore(int value)
    {
        _playerStatistics.TotalScore += value;
        SaveStatistics();
        // The leaderboard receives the amount added, not the new total.
        LeaderBoardHandler.UpdateLeaderBoard(value);
    }

    public static void SetCurrentCupTournament(Tournament tournament)
    {
        _playerStatistics.CurrentCupTournament = tournament;
        SaveStatistics();
    }

    public static void SetCurrentLeageTournament(Tournament tournament)
    {
        _playerStatistics.CurrentLeageTournament = tournament;
        SaveStatistics();
    }

    public static Tournament GetCurrentCupTournament()
    {
        return _playerStatistics.CurrentCupTournament;
    }

    public static Tournament GetCurrentLeageTournament()
    {
        return _playerStatistics.CurrentLeageTournament;
    }

    #endregion

	public static void IncrementCurrencyCount(int value)
    {
        // A negative value spends currency; callers can check HasEnoughCurrencyCount first, where
        // an equal amount counts as enough.
        _playerStatistics.CurrencyCount += value;
        if (OnCurrencyCountChanged != null)
        {
            OnCurrencyCountChanged();
        }
        SaveStatistics();
    }

    private static void ProceedRewardedVideo(WatchAdReason reason)
    {
        // Only FreeCoins ads pay out, and they add the fixed 100 through the same path as other
        // currency changes, so the event fires and the data is saved.
        if (reason != WatchAdReason.FreeCoins)
        {
            return;
        }
        IncrementCurrencyCount(_rewardForVideoWatching);
    }

    public static bool HasEnoughCurrencyCount(int value)
    {
        return value <= _playerStatistics.CurrencyCount;
    }

    public static int GetCurrencyCount()
    {
        return _playerStatistics.CurrencyCount;
    }

	#region Manipulations with configuration data

    private static void SaveStatistics()
    {
        DataManagingUtility<PlayerStatistics>.SaveDataWithBinarryFormatter(_playerStatistics, "/stats.binary");
    }

    private static void LoadStatistics()
    {
        _playerStatistics = DataManagingUtility<PlayerStatistics>.LoadDataWithBinarryFormatter("/stats.binary");
        // ReferenceEquals bypasses any overloaded equality, so only a real null counts as a failed
        // load.
        _loadIsSuccess = !ReferenceEquals(_playerStatistics, null);
    }

    public static void DeleteStatisticsData()
    {
        DataManagingUtility<PlayerStatistics>.ClearData("/stats.binary");
    }

    private static bool StatisticsExist()
    {
        return DataManagingUtility<PlayerStatistics>.DataExists("/stats.binary");
    }  

    #endregion

}
