using System;
using System.Linq;
using Assets.Content.Scripts.Core;
using Assets.Content.Scripts.Core.UI.Screens;
using Assets.Content.Scripts.System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game flow behind the menu buttons: keeps the chosen mode and competition, starts, continues
/// and deletes cups and leagues, starts or simulates the user's match and applies its result when
/// the menu comes back, and shows the result screens. Only the first instance is kept, across scene
/// loads, with Cup, Leage and FriendlyMatch on the same object; a menu reload's copy destroys itself.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    /// <summary>
    /// Raised when the menu comes back after a match.
    /// </summary>
    public static event Action OnShowAd;
    /// <summary>
    /// Raised when a rewarded ad for a match restart failed, so AdMob's rewarded video is tried.
    /// </summary>
    public event Action OnShowAdMobRewarded;

    private const string CurrentTeamNumberSaveKey = "CURRENT_TEAM";

    /// <summary>
    /// Set by StartMatch, cleared when the menu comes back; a match result is applied only then.
    /// </summary>
    private bool _matchIsStarted;
    private bool _competitionIsConcluded;

    public GameMode CurrentGameMode { get; private set; }
    public ICompetition CurrentCompetition { get; private set; }
    public Tournament CurrentCupTournament { get; private set; }

    public bool CupGameSavesExist
    {
        get { return DataManagingUtility<CupData>.DataExists("/Cup_save.binary"); }
    }

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        // The menu starts here once per run, so the statistics are loaded (and the rewarded-ad
        // handler they add is subscribed) only once.
        PlayerStatisticsHandler.InitializeStatisticsData();
        SignForEvents();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            UnSignForEvents();
        }
    }

    private void SignForEvents()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        UnityAds.OnSuccess += RestartMatch;
        UnityAds.OnFail += OnRewardedAdFailed;
        Cup.OnGroupStageCompleted += OnGroupStageCompleted;
        Cup.OnPlayOffStageStarted += OnPlayOffStageStarted;
        Cup.OnUserWon += OnUserWon;
        Cup.OnUserTookSecondPlace += OnUserTookSecondPlace;
        Cup.OnUserLose += OnCupUserLose;
        Leage.OnUserWon += OnUserWon;
        Leage.OnUserTookSecondPlace += OnUserTookSecondPlace;
        Leage.OnUserLose += OnUserLose;
    }

    private void UnSignForEvents()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        UnityAds.OnSuccess -= RestartMatch;
        UnityAds.OnFail -= OnRewardedAdFailed;
        Cup.OnGroupStageCompleted -= OnGroupStageCompleted;
        Cup.OnPlayOffStageStarted -= OnPlayOffStageStarted;
        Cup.OnUserWon -= OnUserWon;
        Cup.OnUserTookSecondPlace -= OnUserTookSecondPlace;
        Cup.OnUserLose -= OnCupUserLose;
        Leage.OnUserWon -= OnUserWon;
        Leage.OnUserTookSecondPlace -= OnUserTookSecondPlace;
        Leage.OnUserLose -= OnUserLose;
    }

    #region Mode and navigation

    public void OnGameModeChosen(GameMode gameMode)
    {
        CurrentGameMode = gameMode;

        switch (gameMode)
        {
            case GameMode.Cup:
                CurrentCompetition = Cup.Instance;
                break;
            case GameMode.Leage:
                CurrentCompetition = Leage.Instance;
                break;
            default:
                CurrentCompetition = FriendlyMatch.Instance;
                break;
        }
    }

    public void InitializeCurrentCupTournament(Tournament tournament)
    {
        CurrentCupTournament = tournament;
    }

    public void GoToCupSelection()
    {
        ShowScreen(ScreenType.CupSelection);
    }

    public void GoToLeageSelection()
    {
        OldUIController.Instance.ShowLeageSelectionScreen();
    }

    public void GoToOptions()
    {
        ShowScreen(ScreenType.Options);
    }

    public void GoToStore()
    {
        ShowScreen(ScreenType.Store);
    }

    /// <summary>
    /// Offered while the user's team has played no match: the competition is dropped and the team
    /// is picked again on the start screen.
    /// </summary>
    public void ChangeTeamOnStart()
    {
        CurrentCompetition.DeleteCompetition();
        ShowScreen(ScreenType.Start);
    }

    #endregion

    #region Cup

    public void StartNewCup()
    {
        Debug.Log(string.Format("[{0}][StartNewCup]Tournament: {1}", GetType().Name, CurrentCupTournament));

        Cup.Instance.StartNewCup();
        Cup.Instance.Activate();
        PlayerStatisticsHandler.IncrementParticipations();
        ShowScreen(ScreenType.GroupStage);
    }

    /// <summary>
    /// Loads the saved cup and applies a pending user result. A play-off cup shows its screen (or a
    /// result screen) through the cup's events; a group-stage cup shows the group table.
    /// </summary>
    public void ContinueCup()
    {
        OnGameModeChosen(GameMode.Cup);
        InitializeCurrentCupTournament(PlayerStatisticsHandler.GetCurrentCupTournament());

        Cup.Instance.ContinueCup();

        if (!Cup.Instance.InPlayOff)
        {
            ShowScreen(ScreenType.GroupStage);
        }
    }

    public void StartCupAgain()
    {
        TeamInstance userTeam = Cup.Instance.UserTeamModel.TeamType;

        Cup.Instance.DeleteCompetition();
        Cup.Instance.InitializeCompetition(TournamentsStorage.GetCupFeatures(CurrentCupTournament));
        Cup.Instance.SelectUserTeam(userTeam);
        StartNewCup();
    }

    public void StartNewPlayOff()
    {
        Cup.Instance.StartPlayOff();
    }

    public void GoToNextCupMatch()
    {
        ShowScreen(ScreenType.NextMatch);
    }

    /// <summary>
    /// The old UI's group stage mode: the mask hidden and its button leading to the next match.
    /// </summary>
    public void ResetGroupStageMode()
    {
        OldUIController.Instance.DeactivateGroupStageMask();
        OldUIController.Instance.StartPlayOffButton.onClick.RemoveAllListeners();
        OldUIController.Instance.StartPlayOffButton.onClick.AddListener(GoToNextCupMatch);
    }

    private void OnGroupStageCompleted()
    {
        OldUIController.Instance.ActivateGroupStageMask();
        OldUIController.Instance.StartPlayOffButton.onClick.RemoveAllListeners();
        OldUIController.Instance.StartPlayOffButton.onClick.AddListener(StartNewPlayOff);
    }

    private void OnPlayOffStageStarted()
    {
        ShowScreen(ScreenType.PlayOff);
    }

    /// <summary>
    /// The cup reports a lost final as a loss; losing the final is second place.
    /// </summary>
    private void OnCupUserLose()
    {
        if (Cup.Instance.FinalMatch())
        {
            OnUserTookSecondPlace();
        }
        else
        {
            OnUserLose();
        }
    }

    #endregion

    #region Leage

    /// <summary>
    /// Continues the saved league, else starts one with the team picked on the start screen.
    /// </summary>
    public void StartLeage()
    {
        if (!DataManagingUtility<LeageData>.DataExists("/Leage_save.binary"))
        {
            var userTeam = (TeamInstance)Math.Max(1, PlayerPrefs.GetInt(CurrentTeamNumberSaveKey));

            Leage.Instance.InitializeCompetition();
            Leage.Instance.SelectUserTeam(TeamsDataStorage.GetAllTeams().First(v => v.Model.TeamType == userTeam).Model.ShortName);
            StartNewLeage();
            return;
        }

        _competitionIsConcluded = false;
        Leage.Instance.ContinueLeage();

        if (!_competitionIsConcluded)
        {
            ShowScreen(ScreenType.LeageTable);
        }
    }

    public void StartNewLeage()
    {
        Leage.Instance.StartNewLeage();
        Leage.Instance.Activate();
        PlayerStatisticsHandler.IncrementParticipations();
        ShowScreen(ScreenType.LeageTable);
    }

    #endregion

    #region Results

    private void OnUserWon()
    {
        ConcludeCompetition(TournamentResult.Gold, ScreenType.Victory);
    }

    private void OnUserTookSecondPlace()
    {
        ConcludeCompetition(TournamentResult.Silver, ScreenType.SecondPlace);
    }

    private void OnUserLose()
    {
        ConcludeCompetition(TournamentResult.None, ScreenType.Defeat);
    }

    private void ConcludeCompetition(TournamentResult result, ScreenType screenType)
    {
        Debug.Log(string.Format("[{0}][ConcludeCompetition]{1}: {2}", GetType().Name, CurrentGameMode, result));

        _competitionIsConcluded = true;
        CurrentCompetition.SetCompetitionResult(result);
        CurrentCompetition.SaveCompetitionFeatures();

        if (result == TournamentResult.Gold)
        {
            PlayerStatisticsHandler.IncrementTournamentVictories();
            PlayerStatisticsHandler.IncrementCurrencyCount(CurrentCompetition.Features.Reward);
        }
        else if (result == TournamentResult.Silver)
        {
            PlayerStatisticsHandler.IncrementSecondPlaces();
        }

        ShowScreen(screenType);
    }

    #endregion

    #region Match

    public void StartFriendlyMatch()
    {
        FriendlyMatch.Instance.PrepareFriendlyMatch();
        FriendlyMatch.Instance.Activate();
        StartMatch();
    }

    public void StartMatch()
    {
        _matchIsStarted = true;
        LevelLoader.Instance.LoadMatch();
    }

    /// <summary>
    /// A random score saved as if the match were played, then applied as on the way back from a
    /// match. A play-off match cannot end level, so a tie gets one more goal for a random side.
    /// </summary>
    public void SimulateMatch()
    {
        int homeScore = UnityEngine.Random.Range(0, MatchLogic.TurnsPerMatch + 1);
        int guestScore = UnityEngine.Random.Range(0, MatchLogic.TurnsPerMatch + 1);

        if (homeScore == guestScore && CurrentGameMode == GameMode.Cup && Cup.Instance.InPlayOff)
        {
            if (UnityEngine.Random.Range(0, 2) == 0) homeScore++;
            else guestScore++;
        }

        MatchResult result = homeScore > guestScore ? MatchResult.Won : homeScore < guestScore ? MatchResult.Lose : MatchResult.Draw;
        Debug.Log(string.Format("[{0}][SimulateMatch]{1} {2}:{3}", GetType().Name, result, homeScore, guestScore));

        CurrentCompetition.SaveCurrentMatchResult(result, homeScore, guestScore);
        CurrentCompetition.UpdateCompetitionStatistics(new UncommonMatchStatistics());
        ApplyMatchResult();
    }

    public void PauseMatch()
    {
        MatchLogic.Instance.SetPauseState(true);
    }

    public void ContinueMatch()
    {
        MatchLogic.Instance.SetPauseState(false);
    }

    public void BackToMenu()
    {
        Time.timeScale = 1f;
        LevelLoader.Instance.LoadMenu();
    }

    /// <summary>
    /// Reached after a rewarded ad; only a match restart while a match runs acts: the result the
    /// match stored is dropped and the match scene loaded again.
    /// </summary>
    public void RestartMatch(WatchAdReason reason)
    {
        if (reason != WatchAdReason.MatchRestart || !_matchIsStarted)
        {
            return;
        }

        CurrentCompetition.SaveCurrentMatchResult(MatchResult.None, 0, 0);
        Time.timeScale = 1f;
        LevelLoader.Instance.LoadMatch();
    }

    private void OnRewardedAdFailed()
    {
        if (_matchIsStarted && OnShowAdMobRewarded != null)
        {
            OnShowAdMobRewarded();
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != LevelLoader.MenuSceneName || !_matchIsStarted)
        {
            return;
        }

        _matchIsStarted = false;
        ApplyMatchResult();

        if (OnShowAd != null)
        {
            OnShowAd();
        }
    }

    /// <summary>
    /// The competition's Continue applies the stored user result; a friendly match has nothing to
    /// apply and leads back to the start screen.
    /// </summary>
    private void ApplyMatchResult()
    {
        switch (CurrentGameMode)
        {
            case GameMode.Cup:
                ContinueCup();
                break;
            case GameMode.Leage:
                StartLeage();
                break;
            default:
                ShowScreen(ScreenType.Start);
                break;
        }
    }

    #endregion

    private static void ShowScreen(ScreenType screenType)
    {
        Singleton<ApplicationController>.Instance.UiController.ShowScreen(screenType);
    }
}
