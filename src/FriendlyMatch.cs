/*
 * Sets up a one-off match between two randomly chosen teams from a team list in Resources.
 * PrepareFriendlyMatch runs the preparation in a fixed order: it loads the list and team models,
 * draws the user's team, draws the opponent from the remaining teams, builds the match from the
 * pair, and copies the difficulty tables into the shared features object. Activate only raises
 * OnFriendlyMatchStarted. The last match result is stored as an integer in PlayerPrefs.
 */
using System;
using UnityEngine;

public class FriendlyMatch : MonoBehaviour, ICompetition
{
    public static event Action OnFriendlyMatchStarted;

    public static FriendlyMatch Instance;

    [SerializeField]
    private FriendlyMatchView _friendlyMatchView;

    [SerializeField]
    private FriendlyMatchDifficulty _matchDifficulty = FriendlyMatchDifficulty.Medium;

    private TeamModel[] _allTeamModels;

    public bool IsActive { get; private set; }

    private TeamModel _userTeamModel;
    public TeamModel UserTeamModel
    {
        get { return _userTeamModel; }
    }

    private TeamModel _opponentTeamModel;

    public TeamModel OpponenTeamModel {
        get { return _opponentTeamModel; }
    }

    private Match<TeamModel> _currentUserMatch;
    public Match<TeamModel> CurrentUserMatch
    {
        get { return _currentUserMatch; }
    }

    private FriendlyMatchFeatures _friendlyMatchFeatures = new FriendlyMatchFeatures();
    public CompetitionFeatures Features
    {
        get { return _friendlyMatchFeatures; }
    }

    public CompetitionStatistics Statistics { get; set; }

    private const string FriendlyTeamsListFileName = "TournamentTeamsList/Friendly";
    private const string LastMatchResultKey = "FRIENDLY_RESULT";

    /// <summary>
    /// When nobody has subscribed, the null check skips raising the event.
    /// </summary>
    public void Activate()
    {
        if (OnFriendlyMatchStarted != null)
        {
            OnFriendlyMatchStarted();
        }
    }

    public void Deactivate()
    {
    }

    public void SetMatchDifficulty(FriendlyMatchDifficulty matchDifficulty)
    {
        _matchDifficulty = matchDifficulty;
    }

    #region Unity

    /// <summary>
    /// The first FriendlyMatch to wake becomes Instance, and any later one destroys its whole game
    /// object.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            DestroyObject(gameObject);
        }
    }

    #endregion

    /// <summary>
    /// Order matters because each step reads what the previous one set: the user team needs the
    /// loaded models, and the opponent needs the user team.
    /// </summary>
    public void PrepareFriendlyMatch()
    {
        LoadTeams();
        SetUserTeam();
        SetOpponentTeam();
        CreateMatch();
        SetMatchDifficultyParameters();
    }

    #region Preparation stage methods

    private void LoadTeams()
    {
        _friendlyMatchFeatures.CompetitionTeams = GetTeamsList();
        _allTeamModels = TeamsDataStorage.GetRequiredTeamModels(_friendlyMatchFeatures.CompetitionTeams);
    }

    private static string[] GetTeamsList()
    {
        string teamsList = DataManagingUtility<TextAsset>.LoadDataFromResources<TextAsset>(FriendlyTeamsListFileName).text;
        // StringSplitOptions.None keeps empty entries, so a trailing newline or a double space
        // adds an empty name to the list.
        return teamsList.Split(new[] { "\r\n", "\n", " " }, StringSplitOptions.None);
    }

    private void CreateMatch()
    {
        _currentUserMatch = new Match<TeamModel>(_userTeamModel, _opponentTeamModel);
    }

    private void SetUserTeam()
    {
        // The int overload of Random.Range excludes the upper bound, so any index from 0 to Length
        // - 1 may be drawn.
        _userTeamModel = _allTeamModels[UnityEngine.Random.Range(0, _allTeamModels.Length)];
    }

    private void SetOpponentTeam()
    {
        // Drawn from the other teams, so the user's team never meets itself.
        var opponentTeamModels = Array.FindAll(_allTeamModels, v => v != _userTeamModel);
        // This needs at least two different team models; with only one, the filtered array is
        // empty and indexing it throws.
        _opponentTeamModel = opponentTeamModels[UnityEngine.Random.Range(0, opponentTeamModels.Length)];
    }

    private void SetMatchDifficultyParameters()
    {
        // Both three-entry tables are indexed by the difficulty's integer value, so that value
        // must be 0, 1 or 2.
        _friendlyMatchFeatures.TeamDifficultyFactor = FriendlyMatchParameters.TeamDifficultyFactors[(int)_matchDifficulty];
        _friendlyMatchFeatures.HalfLevelMaximum = FriendlyMatchParameters.HalfLevelMaximums[(int)_matchDifficulty];
    }

    #endregion

    public void SaveCurrentMatchResult(MatchResult matchResult)
    {
        // The result is stored as the enum's integer value, and GetLastMatchResult casts it back,
        // reading 0 when the key was never saved.
        PlayerPrefs.SetInt(LastMatchResultKey, (int)matchResult);
    }

    private MatchResult GetLastMatchResult()
    {
        return (MatchResult)PlayerPrefs.GetInt(LastMatchResultKey);
    }

    public void UpdateCompetitionStatistics(UncommonMatchStatistics uncommonMatchStatistics)
    {
    }

    public void DeleteCompetition()
    {
    }

    public void SetCompetitionResult(TournamentResult tournamentResult)
    {
    }

    public void SaveCompetitionFeatures()
    {
    }

    public void SaveCurrentMatchResult(MatchResult matchResult, int homeScore, int guestScore)
    {
    }
}
