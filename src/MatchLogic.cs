using System;
using System.Collections.Generic;
using Assets.Content.Scripts.Core.Match;
using Assets.Content.Scripts.Core.Pawn;
using Assets.Content.Scripts.Core.UI.Screens;
using Assets.Content.Scripts.Core.UI.Screens.MatchBall;
using Assets.Content.Scripts.Core.UI.Screens.RestartMatch;
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider;
using Assets.Content.Scripts.System.ServerProvider.ServerRequest;
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using UnityEngine;

/// <summary>
/// Plays the user's current match in the match scene: TurnsPerMatch shots each, the user first,
/// and extra rounds while a play-off match is tied. At the end the result goes into the
/// competition and the statistics to the player's record and the server.
/// </summary>
public class MatchLogic : MonoBehaviour
{
    public static readonly int TurnsPerMatch = 5;

    /// <summary>
    /// Raised as each turn starts; true on the AI's turns, when its kicker shows (Kicker and the
    /// forward pawn take it as their active state).
    /// </summary>
    public static event Action<bool> OnNextTurn;
    public static event Action OnAITurn;

    public static MatchLogic Instance;

    private const string ShotTutorialKey = "ShotTutorialShown";
    private const string GoalkeeperTutorialKey = "GoalkeeperTutorialShown";

    [SerializeField] private InMatchView _inMatchView;
    [SerializeField] private InMatchResultView _inMatchResultView;
    [SerializeField] private TutorialView _tutorialView;
    [SerializeField] private MatchBallScreen _matchBallScreen;
    [SerializeField] private RestartMatchScreen _restartMatchScreen;

    [SerializeField] private int _maxAICurveLevel = 24;
    [SerializeField] private int _maxAIShotLevel = 24;
    /// <summary>
    /// The AI shoots as its kicker's animation kicks (Kicker's delay).
    /// </summary>
    [SerializeField] private float _aiKickDelay = 1.75f;
    [SerializeField] private float _nextTurnDelay = 0.5f;

    private readonly bool[] _userShots = new bool[TurnsPerMatch];
    private readonly bool[] _aiShots = new bool[TurnsPerMatch];
    /// <summary>
    /// Home is the user's side, as in the match views.
    /// </summary>
    private readonly MatchStatistics _statistics = new MatchStatistics();

    private Match<TeamModel> _match;
    private TeamModel _userTeam;
    private TeamModel _aiTeam;
    private bool _inPlayOff;
    private int _aiCurveLevel;
    private int _aiShotLevel;

    private int _turn;
    private bool _isUserTurn = true;
    private bool _awaitingInput;
    private int _userShotsOnTarget;
    private int _saves;

    public int MaxAICurveLevel
    {
        get { return _maxAICurveLevel; }
    }

    public int MaxAIShotLevel
    {
        get { return _maxAIShotLevel; }
    }

    public int CountGoalMe
    {
        get { return _statistics.HomeGoals; }
    }

    public int CountGoalAi
    {
        get { return _statistics.GuestGoals; }
    }

    private bool UserIsGuest
    {
        get { return _match.HomeTeam != _userTeam; }
    }

    #region Unity

    private void Awake()
    {
        Instance = this;
        GoalDetermine.EventFinishShoot += OnShotFinished;
        EventsHolder.Instance.SetRankingsResponseEvent += OnRankingsUpdated;
    }

    private void Start()
    {
        Time.timeScale = 1f;
        InitializeMatch();
        StartTurn();
    }

    private void OnDestroy()
    {
        GoalDetermine.EventFinishShoot -= OnShotFinished;
        EventsHolder.Instance.SetRankingsResponseEvent -= OnRankingsUpdated;
    }

    #endregion

    #region Input

    /// <summary>
    /// The user's shot, aimed at the goal mouth as seen from the kicker: x from -1 (left post) to 1
    /// (right post), y from 0 (ground) to 1 (bar); anything outside misses.
    /// </summary>
    public void OnShotInput(float x, float y)
    {
        if (!CanTakeInput(true))
        {
            return;
        }
        _awaitingInput = false;
        EventsHolder.Instance.InvokeShoot();
        Shoot.share.ShootBall(new Vector2(x, y));
    }

    /// <summary>
    /// The user's goalkeeper dives against the AI's shot; the right side saves it.
    /// </summary>
    public void OnGoalkeeperInput(PawnMoveDirection direction)
    {
        if (!CanTakeInput(false))
        {
            return;
        }
        _awaitingInput = false;
        EventsHolder.Instance.InvokeGoalkeeperInput(direction);
    }

    public void OnShotTutorialFinished()
    {
        FinishTutorial(ShotTutorialKey, true);
    }

    public void OnGoalkeeperTutorialFinished()
    {
        FinishTutorial(GoalkeeperTutorialKey, false);
    }

    /// <summary>
    /// For GameManager's PauseMatch and ContinueMatch: time stops, and the controls give way to the
    /// pause menu, which offers a restart (after an ad) with the live score.
    /// </summary>
    public void SetPauseState(bool isPaused)
    {
        Time.timeScale = isPaused ? 0f : 1f;
        _inMatchView.ControlCanvas.SetActive(!isPaused);
        _inMatchView.MenuCanvas.SetActive(isPaused);
        if (isPaused)
        {
            // Seen from the user's side, as the match views show it and the screen shows the score.
            _restartMatchScreen.Initialize(new Match<TeamModel>(_userTeam, _aiTeam));
        }
        else
        {
            _restartMatchScreen.Close();
        }
    }

    /// <summary>
    /// Input comes through the controls, which are hidden while paused and after the match.
    /// </summary>
    private bool CanTakeInput(bool onUserTurn)
    {
        return _awaitingInput && _isUserTurn == onUserTurn && _inMatchView.ControlCanvas.activeSelf;
    }

    #endregion

    #region Match flow

    private void InitializeMatch()
    {
        var competition = GameManager.Instance.CurrentCompetition;
        var features = competition.Features;
        var cup = competition as Cup;
        _match = competition.CurrentUserMatch;
        _userTeam = competition.UserTeamModel;
        _aiTeam = UserIsGuest ? _match.HomeTeam : _match.GuestTeam;
        _inPlayOff = cup != null && cup.InPlayOff;

        GoalKeeperLevel.share.setLevel(MatchDifficulty.GetGoalkeeperAIDifficultyLevel(_aiTeam.Level, features.TeamDifficultyFactor, features.HalfLevelMaximum));
        _aiCurveLevel = MatchDifficulty.GetAIShotCurveDifficultyLevel(_aiTeam.Level, features.TeamDifficultyFactor, features.HalfLevelMaximum);
        _aiShotLevel = MatchDifficulty.GetAIShotDifficultyLevel(_aiTeam.Level, features.TeamDifficultyFactor, features.HalfLevelMaximum);
        Debug.Log($"[{GetType().Name}][InitializeMatch]{_userTeam.Name} - {_aiTeam.Name}, play-off: {_inPlayOff}, AI keeper {GoalKeeperLevel.share.getLevel()}, curve {_aiCurveLevel}, shot {_aiShotLevel}");

        InMatchVisuals.SetTeamFlagsTextures(_match.HomeTeam.TeamType, _match.GuestTeam.TeamType);
        if (Kicker.Instance != null)
        {
            Kicker.Instance.SetUniform(_aiTeam.TeamType);
        }

        // The menu's screen gives way; the UI's screen is the match ball, shown when one is due.
        ApplicationController.Instance.UiController.SimulateShowScreen(ScreenType.MatchBall);
        _inMatchView.UserTeamName.text = _userTeam.Name;
        _inMatchView.AITeamName.text = _aiTeam.Name;
        _inMatchView.UserTeamIcon.sprite = GetTeamIcon(_userTeam);
        _inMatchView.AITeamIcon.sprite = GetTeamIcon(_aiTeam);
        _inMatchView.ControlCanvas.SetActive(true);
        _inMatchView.MenuCanvas.SetActive(false);
        _inMatchResultView.Deactivate();
        _restartMatchScreen.Close();
        _matchBallScreen.DeactivateMatchBall();
        UpdateGoalsCount();
    }

    /// <summary>
    /// The side that does not shoot keeps goal and forms the wall.
    /// </summary>
    private void StartTurn()
    {
        var defender = _isUserTurn ? _aiTeam : _userTeam;
        Debug.Log($"[{GetType().Name}][StartTurn]turn {_turn + 1}: {(_isUserTurn ? "user" : "AI")} shoots, {CountGoalMe}:{CountGoalAi}");
        InMatchVisuals.SetWallTextures(defender.TeamType);
        InMatchVisuals.SetGoalkeeperTextures(defender.TeamType);
        GoalKeeper.Share.IsUserControlled = !_isUserTurn;
        if (_isUserTurn && _turn % TurnsPerMatch == 0)
        {
            // The shot rows hold TurnsPerMatch marks, so extra rounds start them afresh.
            _inMatchView.ResetMatchStatistics();
        }
        Shoot.share.PrepareNewTurn();
        if (OnNextTurn != null)
        {
            OnNextTurn(!_isUserTurn);
        }
        UpdateMatchBall();
        if (!ShowTutorialOnce())
        {
            BeginShot();
        }
    }

    private void BeginShot()
    {
        _awaitingInput = true;
        if (_isUserTurn)
        {
            return;
        }
        if (OnAITurn != null)
        {
            OnAITurn();
        }
        RunAfter.runAfter(gameObject, ShootAI, _aiKickDelay);
    }

    private void ShootAI()
    {
        Shoot.share.ShootBall(Shoot.share.AimAI((float)_aiCurveLevel / _maxAICurveLevel, (float)_aiShotLevel / _maxAIShotLevel));
    }

    /// <summary>
    /// The shot tutorial comes before the user's first shot and the goalkeeper one before the
    /// first AI shot, until the user has finished each once.
    /// </summary>
    private bool ShowTutorialOnce()
    {
        if (PlayerPrefs.GetInt(_isUserTurn ? ShotTutorialKey : GoalkeeperTutorialKey) == 1)
        {
            return false;
        }
        Debug.Log($"[{GetType().Name}][ShowTutorialOnce]{(_isUserTurn ? "shot" : "goalkeeper")} tutorial");
        if (_isUserTurn)
        {
            _tutorialView.ShowShotWindow();
        }
        else
        {
            _tutorialView.ShowGoalkeeperControlsExample();
        }
        return true;
    }

    private void FinishTutorial(string key, bool forUserTurn)
    {
        // Only the tutorial the turn waits for starts it.
        if (_awaitingInput || _isUserTurn != forUserTurn || PlayerPrefs.GetInt(key) == 1)
        {
            return;
        }
        PlayerPrefs.SetInt(key, 1);
        BeginShot();
    }

    /// <summary>
    /// After the AI's shot the round is over; the match ends once TurnsPerMatch rounds are played,
    /// unless a play-off match is tied.
    /// </summary>
    private void OnShotFinished(bool isGoal, Area area)
    {
        _matchBallScreen.DeactivateMatchBall();
        if (_isUserTurn)
        {
            RecordUserShot(isGoal, area);
        }
        else
        {
            RecordAIShot(isGoal);
        }
        UpdateGoalsCount();

        if (!_isUserTurn && ++_turn >= TurnsPerMatch && (!_inPlayOff || CountGoalMe != CountGoalAi))
        {
            EndMatch();
            return;
        }
        _isUserTurn = !_isUserTurn;
        RunAfter.runAfter(gameObject, StartTurn, _nextTurnDelay);
    }

    private void RecordUserShot(bool isGoal, Area area)
    {
        _userShots[_turn % TurnsPerMatch] = isGoal;
        _inMatchView.SetUserStatistics(_userShots, _turn);
        _statistics.HomeShots++;
        PlayerStatisticsHandler.IncrementShots();
        if (area != Area.Out)
        {
            _userShotsOnTarget++;
        }
        if (isGoal)
        {
            _statistics.HomeGoals++;
            PlayerStatisticsHandler.IncrementScoredGoals();
        }
        else
        {
            PlayerStatisticsHandler.IncrementMisses();
        }
    }

    private void RecordAIShot(bool isGoal)
    {
        _aiShots[_turn % TurnsPerMatch] = isGoal;
        _inMatchView.SetAIStatistics(_aiShots, _turn);
        _statistics.GuestShots++;
        if (isGoal)
        {
            _statistics.GuestGoals++;
        }
        else if (GoalKeeper.Share._isTouchedTheBall == 1)
        {
            _saves++;
        }
    }

    /// <summary>
    /// The banner shows when a goal now would decide the match: the other side could not answer it
    /// with the shots it has left.
    /// </summary>
    private void UpdateMatchBall()
    {
        var shooterGoals = _isUserTurn ? CountGoalMe : CountGoalAi;
        var otherGoals = _isUserTurn ? CountGoalAi : CountGoalMe;
        var otherShotsLeft = Math.Max(TurnsPerMatch, _turn + 1) - (_isUserTurn ? _turn : _turn + 1);
        if (shooterGoals + 1 > otherGoals + otherShotsLeft)
        {
            _matchBallScreen.InitializeMatchBall(GetTeamIcon(_isUserTurn ? _userTeam : _aiTeam), _isUserTurn);
        }
    }

    private void EndMatch()
    {
        var result = CountGoalMe > CountGoalAi ? MatchResult.Won : CountGoalMe < CountGoalAi ? MatchResult.Lose : MatchResult.Draw;
        // Ranking points: a point per goal, and the table points of the result.
        var points = CountGoalMe + (result == MatchResult.Won ? CupParameters.WinPoints : result == MatchResult.Draw ? CupParameters.DrawPoints : 0);
        Debug.Log($"[{GetType().Name}][EndMatch]{result} {CountGoalMe}:{CountGoalAi}, +{points} points");
        SaveMatchResult(result);
        UpdateStatistics(result, points);
        ShowResult(result, points);
    }

    /// <summary>
    /// Competitions keep results from the home side, so a guest user's result and score are turned
    /// round.
    /// </summary>
    private void SaveMatchResult(MatchResult result)
    {
        var competition = GameManager.Instance.CurrentCompetition;
        if (UserIsGuest)
        {
            competition.SaveCurrentMatchResult(Match<TeamModel>.ReverseMatchResult(result), CountGoalAi, CountGoalMe);
        }
        else
        {
            competition.SaveCurrentMatchResult(result, CountGoalMe, CountGoalAi);
        }
        competition.UpdateCompetitionStatistics(new UncommonMatchStatistics
        {
            Shots = _statistics.HomeShots,
            Missed = _statistics.HomeMisses,
            OnTarget = _userShotsOnTarget,
            Goals = CountGoalMe,
            Saves = _saves
        });
    }

    private void UpdateStatistics(MatchResult result, int points)
    {
        if (result == MatchResult.Won)
        {
            PlayerStatisticsHandler.IncrementMatchVictories();
        }
        PlayerStatisticsHandler.UpdateAccuracy();
        // Saves the accuracy with the total and posts the total to the leaderboard.
        PlayerStatisticsHandler.IncrementTotalScore(points);

        var serverProvider = ApplicationController.Instance.ServerProvider;
        serverProvider.SetRankings(new List<TeamRanking> { new TeamRanking((int)_userTeam.TeamType, points) });
        serverProvider.SetPlayerStatistic(new PlayerStatistic(0, (int)_userTeam.TeamType, (int)_aiTeam.TeamType, CountGoalMe, CountGoalAi));
    }

    #endregion

    #region Views

    private void ShowResult(MatchResult result, int points)
    {
        var view = _inMatchResultView;
        view.UserTeamName.text = _userTeam.Name;
        view.AITeamName.text = _aiTeam.Name;
        view.UserTeamIcon.sprite = GetTeamIcon(_userTeam);
        view.AITeamIcon.sprite = GetTeamIcon(_aiTeam);
        view.UserGoalsCount.text = CountGoalMe.ToString();
        view.AIGoalsCount.text = CountGoalAi.ToString();
        view.HomeShotsHolder.text = _statistics.HomeShots.ToString();
        view.GuestShotsHolder.text = _statistics.GuestShots.ToString();
        view.HomeMissesHolder.text = _statistics.HomeMisses.ToString();
        view.GuestMissesHolder.text = _statistics.GuestMisses.ToString();
        view.HomeAccuracyHolder.text = _statistics.HomeAccuracy + "%";
        view.GuestAccuracyHolder.text = _statistics.GuestAccuracy + "%";
        view.RewardValueHolder.text = "+" + points;
        OnRankingsUpdated(ServerProviderResponseStatus.Done);
        _inMatchView.ControlCanvas.SetActive(false);
        view.Initialize(result, _inPlayOff);
    }

    /// <summary>
    /// The result view shows the player's ranking, raised once the server has answered.
    /// </summary>
    private void OnRankingsUpdated(ServerProviderResponseStatus status)
    {
        _inMatchResultView.RatingBarView.SetRatingValue(ApplicationController.Instance.DataBaseHolder.PlayerInformation.Ranking);
    }

    private void UpdateGoalsCount()
    {
        _inMatchView.UserGoalsCount.text = CountGoalMe.ToString();
        _inMatchView.AIGoalsCount.text = CountGoalAi.ToString();
    }

    private static Sprite GetTeamIcon(TeamModel team)
    {
        return ApplicationController.Instance.ContentProvider.GetTeamIcon(team.TeamType);
    }

    #endregion
}
