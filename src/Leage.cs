/*
 * Runs one league as a Unity singleton component. It builds a table and a shuffled fixture list,
 * plays the user's matches one matchday at a time, and raises static events when the league ends.
 * InitializeCompetition and SelectUserTeam must run before StartNewLeage, because splitting the
 * fixtures needs both the team pool and the user team. State is kept between sessions in a binary
 * save file and in PlayerPrefs keys that hold the last user match result and score. ContinueLeage
 * rebuilds the league from these, applies the stored result, simulates the rest of that tour and
 * moves on.
 */
using System;
using System.Linq;
using UnityEngine;

public class Leage : MonoBehaviour, ICompetition
{
    /// <summary>
    /// These events are static, so listeners subscribe without a reference to the instance. Each
    /// raise checks for null because an event with no subscribers is null.
    /// </summary>
    public static event Action OnLeageStarted;
    public static event Action OnLeageCompleted;
    public static event Action OnLastMatchLeft;
    public static event Action OnMatchCompleted;
    public static event Action OnUserLose;
    public static event Action OnUserWon;
    public static event Action OnUserTookSecondPlace;

    public static Leage Instance;

    public bool IsActive { get { return _isActive; } }

    public TeamModel UserTeamModel { get; private set; }
    public Match<TeamModel> CurrentUserMatch { get { return _currentUserMatch; } }

    public CompetitionFeatures Features { get { return _leageFeatures; } }
    public CompetitionStatistics Statistics { get { return _leageStatistics; } }

    public int LeageMarker { get { return GetLeageMarker(); } }
    public int CurrentTour { get { return _currentTour; } }
    public TeamModel[] TableTeams { get { return _leageTable.Teams; } }

    /// <summary>
    /// True on the final user match, because there is one fewer rest-of-league tour than user
    /// matches. With five user matches the tours run 0 to 4, and tour 4 equals the rest array
    /// length of 4, so it has no batch of its own.
    /// </summary>
    bool IsLastTour { get { return _currentTour == _restLeageTeamsMathes.Length; } }


    [SerializeField]
    private LeageView _leageView;
    private LeageFeatures _leageFeatures;
    private TeamModel[] _allTeamModels;
    private TeamModel[] _requiredTeamModels;
    private Match<TeamModel> _currentUserMatch;
    private Group<TeamModel> _leageTable;
    private Match<TeamModel>[] _allLeageMatches;
    private Match<TeamModel>[] _userTeamMatches;
    private Match<TeamModel>[][] _restLeageTeamsMathes;

    /// <summary>
    /// These PlayerPrefs keys hold the pending user match result and score outside the binary save,
    /// so they are written and cleared separately from it.
    /// </summary>
    private const string LastMatchResultKey = "LEAGE_RESULT";
    private const string LastMatchHomeScoreKey = "LEAGE_HOME_SCORE";
    private const string LastMatchGuestScoreKey = "LEAGE_GUEST_SCORE";

    private bool _isActive;
    private int _currentTour;


    private LeageData _leageData = new LeageData();
    private LeageStatistics _leageStatistics = new LeageStatistics();


    public void Activate()
    {
        if (OnLeageStarted != null)
            OnLeageStarted();
    }

    public void Deactivate()
    {
    }

    /// <summary>
    /// The team list comes from a text resource split on CRLF, LF and spaces. "\r\n" is listed
    /// before "\n" so a CRLF break leaves no trailing "\r". StringSplitOptions.None keeps empty
    /// entries, such as the one after a final line break.
    /// </summary>
    private LeageFeatures TEMP_GetFeatures()
    {
        var rawTeamsCountries = DataManagingUtility<TextAsset>.LoadDataFromResources<TextAsset>("TournamentTeamsList/Friendly").text;

        return new LeageFeatures()
        {
            CompetitionTeams = rawTeamsCountries.Split(new[] { "\r\n", "\n", " " }, StringSplitOptions.None),
            HalfLevelMaximum = 0.5f,
            IsUnlocked = true,
            LasTournamentResult = TournamentResult.None,
            MaxTeamLevel = 1,
            PriceToUnlock = 1000,
            Reward = 2000,
            RoundsCount = 1,
            TeamDifficultyFactor = 1.8f,
            TournamentType = Tournament.Advanced
        };
    }

    /// <summary>
    /// Keeps a single instance: a second Leage in a loaded scene removes its whole game object.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            DestroyObject(gameObject);
    }

    public void InitializeCompetition()
    {
        InitializeLeageFeatures(TEMP_GetFeatures());
        InitializeTeams();
    }

    private void InitializeLeageFeatures(LeageFeatures leageFeatures)
    {
        // The features are copied through the copy constructor, so SetCompetitionResult changes
        // this copy rather than the object passed in.
        _leageFeatures = new LeageFeatures(leageFeatures);
    }

    /// <summary>
    /// The tour starts at -1 so that StartNextTour's increment lands on tour 0. CreateLeageTable
    /// must come before CreateMatches because the matches come from the table, and both need
    /// UserTeamModel to be set already.
    /// </summary>
    public void StartNewLeage()
    {
        _isActive = true;
        _currentTour = -1;

        SaveCurrentLeageTournamentInfo();

        CreateLeageTable();
        CreateMatches();

        StartNextTour();

        UpdateLeageView();
    }

    /// <summary>
    /// Resumes from disk. A stored result of None means the current user match has not been played
    /// yet, so the same matchday is shown again with nothing advanced. A league that has ended is
    /// not continued.
    /// </summary>
    public void ContinueLeage()
    {
        LoadLeage();
        UpdateLeageView();

        var matchResult = LoadLastMatchResult();
        if (matchResult == MatchResult.None || !_isActive)
        {
            return;
        }

        // Applies the stored result and, unless this is the last tour, simulates the other matches
        // of that tour. On the last tour it clears _isActive.
        PlayTour();

        // Reached only after PlayTour handled the last tour, so the final standings decide which
        // result event fires.
        if (!_isActive)
        {
            ConcludeLeageResults();
            // The ended league is saved without its applied result, so it is concluded once.
            SaveCurrentMatchResult(MatchResult.None);
            SaveLeageData();
        }
        else
        {
            // Moves to the next user match and stores that match's own Result, so a later resume
            // stops at the None check above until a result is recorded.
            StartNextTour();
            UpdateLeageView();
        }

    }

    private void LoadLeage()
    {
        LoadLeageData();
    }

    public void DeleteCompetition()
    {
        ClearLeage();
    }

    /// <summary>
    /// The league advances only on the next ContinueLeage, which applies the saved simulated
    /// result.
    /// </summary>
    public void SkipMatch()
    {
        SimulateCurrentUserMatch();
        UpdateMatchResultView();
    }


    /// <summary>
    /// The last-tour check must come before SimulateCurrentTourRestMatches. The final tour has no
    /// row in _restLeageTeamsMathes, and indexing it would throw IndexOutOfRangeException.
    /// </summary>
    private void PlayTour()
    {
        ApplyLastUserMatchResult();

        if (IsLastTour)
        {
            _isActive = false;
            SortTeamsInTable();

            if (OnLastMatchLeft != null)
                OnLastMatchLeft();

            return;
        }

        SimulateCurrentTourRestMatches();
        SortTeamsInTable();
    }

    private void StartNextTour()
    {
        IncrementTour();
        PrepareTour();
        SaveLeageData();
    }

    private void PrepareTour()
    {
        SetCurrentUserMatch();
        // Overwrites the result just applied with the new match's Result, so ContinueLeage does
        // not apply the old result a second time.
        SaveCurrentMatchResult(_currentUserMatch.Result);
    }

    private void ApplyLastUserMatchResult()
    {
        var lastResult = LoadLastMatchResult();
        SimulateCurrentUserMatch(lastResult);
    }



    /// <summary>
    /// Maps the final table index to one event: 0 raises OnUserWon, 1 raises OnUserTookSecondPlace,
    /// and anything else raises OnUserLose. That includes -1, returned when no team has the user's
    /// TeamType.
    /// </summary>
    private void ConcludeLeageResults()
    {
        switch (GetUserTeamPosition())
        {
            case 0:
                if (OnUserWon != null)
                    OnUserWon();
                break;

            case 1:
                if (OnUserTookSecondPlace != null)
                    OnUserTookSecondPlace();
                break;

            default:
                if (OnUserLose != null)
                    OnUserLose();
                break;
        }
    }

    private int GetUserTeamPosition()
    {
        // Compares TeamType rather than object identity. The index is the table position once
        // SortTeamsInTable has ordered the teams.
        return _leageTable.Teams.ToList().FindIndex(v => v.TeamType == UserTeamModel.TeamType);
    }

    public void SelectUserTeam(string shortName)
    {
        ProceedSelectedTeam(shortName);
        // First throws InvalidOperationException if no required team has this short name after
        // ProceedSelectedTeam.
        SetUserTeam(_requiredTeamModels.First(v => v.ShortName == shortName));
    }

    private void SetUserTeam(TeamModel team)
    {
        UserTeamModel = team;
    }

    private void SetCurrentUserMatch()
    {
        _currentUserMatch = _userTeamMatches[_currentTour];
    }
    private void IncrementTour()
    {
        _currentTour++;
    }



    private void InitializeTeams()
    {
        InitializeAllTeamModels();
        InitializeRequiredTeamModels();
    }

    private void InitializeAllTeamModels()
    {
        // _allTeamModels holds every stored team. It is read only to find a selected team that is
        // not in the required list.
        var allTeams = TeamsDataStorage.GetAllTeams();

        _allTeamModels = new TeamModel[allTeams.Length];
        for (int i = 0; i < allTeams.Length; i++)
        {
            allTeams[i].ResetData();
            _allTeamModels[i] = allTeams[i].Model;
        }
    }
    private void InitializeRequiredTeamModels()
    {
        _requiredTeamModels = TeamsDataStorage.GetRequiredTeamModels(_leageFeatures.CompetitionTeams);
        // The teams are shuffled once here. InsertSelectedTeam later appends the user's team at
        // the end without reshuffling.
        _requiredTeamModels = new System.Random().Shuffle(_requiredTeamModels);
    }
    private void ProceedSelectedTeam(string shortName)
    {
        if (_requiredTeamModels.ToList().Exists(v => v.ShortName == shortName))
            return;

        InsertSelectedTeam(shortName);
    }

    /// <summary>
    /// Swaps the selected team in for the first required team whose Level is not above its own, so
    /// the league keeps its size. For example, levels [3, 1, 2] with an inserted level 2 team
    /// remove the level 1 team, giving [3, 2, 2]. If no team qualifies, FindIndex gives -1 and
    /// RemoveAt throws ArgumentOutOfRangeException.
    /// </summary>
    private void InsertSelectedTeam(string shortName)
    {
        var insertTeam = _allTeamModels.ToList().Find(v => v.ShortName == shortName);

        var removeTeamIndex = _requiredTeamModels.ToList().FindIndex(v => v.Level <= insertTeam.Level);

        var modifiedRequiredTeamModels = _requiredTeamModels.ToList();
        modifiedRequiredTeamModels.RemoveAt(removeTeamIndex);

        modifiedRequiredTeamModels.Add(insertTeam);

        _requiredTeamModels = modifiedRequiredTeamModels.ToArray();
    }


    private void SortTeamsInTable()
    {
        _leageTable.Sort();
    }

    private void CreateLeageTable()
    {
        _leageTable = new Group<TeamModel>(_requiredTeamModels, _requiredTeamModels.Length);
    }

    private void CreateMatches()
    {
        CreateAllLeageMatches();
        CreateUserTeamMatches();
        CreateRestLeageTeamsMatches();
    }
    private void CreateAllLeageMatches()
    {
        // The fixture order is shuffled per league. _userTeamMatches keeps this order, so its
        // index is the tour number.
        _allLeageMatches = _leageTable.Matches;
        _allLeageMatches = new System.Random().Shuffle(_allLeageMatches);
    }
    private void CreateUserTeamMatches()
    {
        _userTeamMatches = _allLeageMatches.ToList().FindAll(v => v.HomeTeam == UserTeamModel || v.GuestTeam == UserTeamModel).ToArray();
    }
    /// <summary>
    /// Splits the other teams' matches into tours of shrinking size. With five user matches there
    /// are four tours of 4, 3, 2 and 1 matches, taken from the shuffled list at indices 0-3, 4-6,
    /// 7-8 and 9. The list must hold at least that total, ten here, or the copy throws
    /// IndexOutOfRangeException.
    /// </summary>
    private void CreateRestLeageTeamsMatches()
    {
        var restLeageTeamsMathes = _allLeageMatches.ToList().FindAll(v => v.HomeTeam != UserTeamModel && v.GuestTeam != UserTeamModel).ToArray();

        restLeageTeamsMathes = new System.Random().Shuffle(restLeageTeamsMathes);
        restLeageTeamsMathes = new System.Random().Shuffle(restLeageTeamsMathes);
        restLeageTeamsMathes = new System.Random().Shuffle(restLeageTeamsMathes);

        _restLeageTeamsMathes = new Match<TeamModel>[_userTeamMatches.Length - 1][];
        var matchesInTour = _restLeageTeamsMathes.Length;
        for (int i = 0; i < _restLeageTeamsMathes.Length; i++)
        {
            _restLeageTeamsMathes[i] = new Match<TeamModel>[matchesInTour];
            matchesInTour -= 1;
        }

        // modifier is the offset of the next unused match in the shuffled list.
        var modifier = 0;

        matchesInTour = _restLeageTeamsMathes.Length;
        for (int i = 0; i < _restLeageTeamsMathes.Length; i++)
        {
            for (int j = 0; j < matchesInTour; j++)
                _restLeageTeamsMathes[i][j] = restLeageTeamsMathes[j + modifier];

            modifier += matchesInTour;
            matchesInTour -= 1;
        }
    }


    /// <summary>
    /// The simulated result is stored as if played, so ContinueLeage applies it to the saved table.
    /// </summary>
    private void SimulateCurrentUserMatch()
    {
        _currentUserMatch.SimulateMatch();
        SaveCurrentMatchResult(_currentUserMatch.Result, _currentUserMatch.HomeScore, _currentUserMatch.GuestScore);
    }
    /// <summary>
    /// Replays the match with the stored result and the scores written by the three-argument
    /// SaveCurrentMatchResult. PlayerPrefs.GetInt returns 0 for a missing score key.
    /// </summary>
    private void SimulateCurrentUserMatch(MatchResult matchResult)
    {
        _currentUserMatch.SimulateMatch(matchResult, PlayerPrefs.GetInt(LastMatchHomeScoreKey), PlayerPrefs.GetInt(LastMatchGuestScoreKey));
        MatchesCounter.IncrementMatches();
    }
    private void SimulateCurrentTourRestMatches()
    {
        for (int i = 0; i < _restLeageTeamsMathes[_currentTour].Length; i++)
            _restLeageTeamsMathes[_currentTour][i].SimulateMatch();
    }


    /// <summary>
    /// Writes only the result; the score keys keep their previous values.
    /// </summary>
    public void SaveCurrentMatchResult(MatchResult matchResult)
    {
        PlayerPrefs.SetInt(LastMatchResultKey, (int)matchResult);
    }

    public void UpdateCompetitionStatistics(UncommonMatchStatistics uncommonMatchStatistics)
    {
        UpdateLeageStatistics(uncommonMatchStatistics);
        // Saved at once: ContinueLeage reloads the league, statistics included, from the save.
        SaveLeageData();
    }

    private MatchResult LoadLastMatchResult()
    {
        return (MatchResult)PlayerPrefs.GetInt(LastMatchResultKey);
    }


    private void SaveLeageData()
    {
        PackLeageData();

        DataManagingUtility<LeageData>.SaveDataWithBinarryFormatter(_leageData, "/Leage_save.binary");

        // The marker is set after the write, so LeageMarker reports 1 once any save has run.
        SetLeageStateMarker();
    }
    private void LoadLeageData()
    {
        _leageData = DataManagingUtility<LeageData>.LoadDataWithBinarryFormatter("/Leage_save.binary");

        UnPackLeageData();
    }

    /// <summary>
    /// PackLeageData and UnPackLeageData must list the same fields, or a field present in only one
    /// of them is lost on resume.
    /// </summary>
    private void PackLeageData()
    {
        _leageData.LeageFeatures = _leageFeatures;

        _leageData.AllLeageMatches = _allLeageMatches;
        _leageData.AllTeams = _requiredTeamModels;
        _leageData.CurrentMatch = _currentUserMatch;
        _leageData.CurrentTour = _currentTour;
        _leageData.IsActive = _isActive;
        _leageData.LeageStatistics = _leageStatistics;
        _leageData.LeageTable = _leageTable;
        _leageData.RestLeageTeamsMathes = _restLeageTeamsMathes;
        _leageData.UserTeam = UserTeamModel;
        _leageData.UserTeamMatches = _userTeamMatches;
    }
    private void UnPackLeageData()
    {
        _leageFeatures = _leageData.LeageFeatures;

        _allLeageMatches = _leageData.AllLeageMatches;
        _requiredTeamModels = _leageData.AllTeams;
        _currentUserMatch = _leageData.CurrentMatch;
        _currentTour = _leageData.CurrentTour;
        _isActive = _leageData.IsActive;
        _leageStatistics = _leageData.LeageStatistics;
        _leageTable = _leageData.LeageTable;
        _restLeageTeamsMathes = _leageData.RestLeageTeamsMathes;
        UserTeamModel = _leageData.UserTeam;
        _userTeamMatches = _leageData.UserTeamMatches;
    }



    private void UpdateLeageStatistics(UncommonMatchStatistics uncommonMatchStatistics)
    {
        _leageStatistics.Shots += uncommonMatchStatistics.Shots;
        _leageStatistics.Goals += uncommonMatchStatistics.Goals;
        _leageStatistics.Missed += uncommonMatchStatistics.Missed;

        _leageStatistics.Matches += 1;
    }


    /// <summary>
    /// Resets the save file, the started marker and the statistics, and stores None as the pending
    /// result, so LeageMarker then reads 0.
    /// </summary>
    private void ClearLeage()
    {
        DataManagingUtility<LeageData>.ClearData("/Leage_save.binary");
        PlayerPrefs.SetInt("isLeageStarted", 0);
        DataManagingUtility<LeageStatistics>.ClearData("/Leage_save.binary");
        _leageStatistics = new LeageStatistics();
        SaveCurrentMatchResult(MatchResult.None);
    }


    private void SetLeageStateMarker() { PlayerPrefs.SetInt("isLeageStarted", 1); }
    private int GetLeageMarker() { return PlayerPrefs.GetInt("isLeageStarted"); }

    private void SaveCurrentLeageTournamentInfo()
    {
        PlayerStatisticsHandler.SetCurrentLeageTournament(_leageFeatures.TournamentType);
    }

    public void SaveCompetitionFeatures()
    { }

    /// <summary>
    /// This changes only the in-memory features; the change reaches the file at the next
    /// SaveLeageData.
    /// </summary>
    public void SetCompetitionResult(TournamentResult tournamentResult)
    {
        _leageFeatures.LasTournamentResult = tournamentResult;
    }

    private void UpdateLeageView()
    {
        SetMatchDay();
        UpdateTableView();
        UpdateCurrentMatchView();
        UpdateChangeTeamFunctionAvailability();
    }

    private void SetMatchDay()
    {
        // Tours count from 0, so tour 0 shows as matchday 1.
        _leageView.MatchDayNumberHolder.text = (_currentTour + 1).ToString();
    }

    private void UpdateCurrentMatchView()
    {
        _leageView.CurrentMatchView.Initialize(_currentUserMatch, true);
        HighlightUserTeamInMatch(_leageView.CurrentMatchView, _currentUserMatch);
    }

    /// <summary>
    /// Highlight index 0 marks the home side of the match view and 1 marks the guest side.
    /// </summary>
    private void HighlightUserTeamInMatch(MatchView matchView, Match<TeamModel> match)
    {
        if (match.HomeTeam.TeamType == UserTeamModel.TeamType)
            UIUtil.HighlightTarget(matchView, 0);

        if (match.GuestTeam.TeamType == UserTeamModel.TeamType)
            UIUtil.HighlightTarget(matchView, 1);
    }

    private void UpdateMatchResultView()
    {
        _leageView.MatchResultView.Initialize(_currentUserMatch, false);
    }
    private void UpdateTableView()
    {
        _leageView.UpdateTable(_leageTable.Teams, UserTeamModel);
    }

    private void UpdateChangeTeamFunctionAvailability()
    {
        OldUIController.Instance.UpdateChangeTeamFunctionAvailability(UserTeamModel, GameMode.Leage);
    }

    public void SaveCurrentMatchResult(MatchResult matchResult, int homeScore, int guestScore)
    {
        SaveCurrentMatchResult(matchResult);
        PlayerPrefs.SetInt(LastMatchHomeScoreKey, homeScore);
        PlayerPrefs.SetInt(LastMatchGuestScoreKey, guestScore);
    }
}

/// <summary>
/// Serializable snapshot written to the binary save. Each field mirrors one Leage field through
/// PackLeageData and UnPackLeageData.
/// </summary>
[Serializable]
public class LeageData
{
    public TeamModel[] AllTeams;

    public TeamModel UserTeam;

    public Match<TeamModel> CurrentMatch;

    public Group<TeamModel> LeageTable;
    public Match<TeamModel>[] AllLeageMatches;
    public Match<TeamModel>[] UserTeamMatches;
    public Match<TeamModel>[][] RestLeageTeamsMathes;

    public bool IsActive;
    public int CurrentTour;

    public LeageFeatures LeageFeatures;
    public LeageStatistics LeageStatistics;
}

[Serializable]
public class LeageFeatures : CompetitionFeatures
{
    public int MaxTeamLevel;
    public int RoundsCount;

    public TournamentResult LasTournamentResult;
    public bool IsUnlocked;
    public int PriceToUnlock;

    public LeageFeatures() { }

    /// <summary>
    /// Besides its own fields, it assigns TournamentType and Reward, which are not declared in this
    /// class.
    /// </summary>
    public LeageFeatures(LeageFeatures competitionFeatures) : base(competitionFeatures)
    {
        TournamentType = competitionFeatures.TournamentType;
        MaxTeamLevel = competitionFeatures.MaxTeamLevel;
        RoundsCount = competitionFeatures.RoundsCount;
        LasTournamentResult = competitionFeatures.LasTournamentResult;
        IsUnlocked = competitionFeatures.IsUnlocked;
        PriceToUnlock = competitionFeatures.PriceToUnlock;
        Reward = competitionFeatures.Reward;
    }
}

[Serializable]
public class LeageStatistics : CompetitionStatistics
{
    public int MatchVictories;
    public int MatchDefeats;
}
