/*
 * Entry points for menu and match UI buttons, each forwarding to game-wide singletons such as
 * GameManager, OldUIController, TournamentsStorage, Store and MatchLogic. It remembers the last
 * cup tournament number from a select or unlock-attempt click. The later unlock and team-selection
 * handlers read that number, so they must come after one of those clicks. The static Instance is
 * reassigned by every instance that wakes.
 */
using Assets.Content.Scripts.Core.UI.Screens;
using Assets.Content.Scripts.System;
using UnityEngine;

public class UIInputHandler : MonoBehaviour
{
    public static UIInputHandler Instance;

    /// <summary>
    /// Zero until a cup select or unlock-attempt click, so any earlier use refers to (Tournament)0.
    /// </summary>
    private int _cupTournamentNumber;
    private int _leageTournamentNumber;

    private void Awake()
    {
        Instance = this;
    }

    public void OnBackToStartScreenButtonClicked()
    {
        // Two UI systems are involved here: the league selection screen belongs to the old
        // controller and is closed there, while the start screen is shown through the newer
        // UiController.
        OldUIController.Instance.CloseLeageSelectionScreen();
        Singleton<ApplicationController>.Instance.UiController.ShowScreen(ScreenType.Start);
    }

    public void OnSelectFriendlyButtonClicked()
    {
        GameManager.Instance.OnGameModeChosen(GameMode.Friendly);
        GameManager.Instance.StartFriendlyMatch();
    }

    public void OnSelectCupButtonClicked()
    {
        GameManager.Instance.GoToCupSelection();
    }

    public void OnSelectLeageButtonClicked()
    {
        GameManager.Instance.GoToLeageSelection();
    }

    public void OnOptionsButtonClicked()
    {
        GameManager.Instance.GoToOptions();
    }

    public void OnCupTournamentSelectButtonClicked(int tournamentNumber)
    {
        GameManager.Instance.OnGameModeChosen(GameMode.Cup);
        // The button's int is cast straight to Tournament and also kept for the later team
        // selection in OnGoToCup.
        GameManager.Instance.InitializeCurrentCupTournament((Tournament)tournamentNumber);
        _cupTournamentNumber = tournamentNumber;
    }

    public void OnLeageTournamentSelectButtonClicked(int tournamentNumber)
    {
        GameManager.Instance.OnGameModeChosen(GameMode.Leage);
        OldUIController.Instance.CloseLeageSelectionScreen();
        GameManager.Instance.StartLeage();
        _leageTournamentNumber = tournamentNumber;
    }

    public void OnTryToUnlockCupTournamentButtonClicked(int tournamentNumber)
    {
        // The unlock window opens either way. Only its unlock button's interactability depends on
        // CanBeUnlocked, and the number is kept for OnUnlockTournamentButtonClicked.
        OldUIController.Instance.SetUnlockButtonActiveState(TournamentsStorage.Instance.CanBeUnlocked(tournamentNumber));
        OldUIController.Instance.ShowUnlockWindow();
        _cupTournamentNumber = tournamentNumber;
    }

    public void OnBackToMainLeageScreenButtonClicked()
    {
        GameManager.Instance.StartLeage();
    }

    public void OnUnlockTournamentButtonClicked()
    {
        // Unlocks whichever cup number was stored last, by either the select handler or the
        // unlock-attempt handler.
        TournamentsStorage.Instance.UnlockCupFeature(_cupTournamentNumber);
        OldUIController.Instance.CloseUnlockWindow();
    }

    public void OnTeamSelectButtonClicked(TeamInstance teamType)
    {
        // Only cup mode is handled; in any other mode the click does nothing.
        if (GameManager.Instance.CurrentGameMode == GameMode.Cup)
        {
            OnGoToCup(teamType);
        }
    }

    private void OnGoToCup(TeamInstance teamType)
    {
        // The competition features come from the stored tournament number. The user team is chosen
        // after initialization, and then the cup starts and the group stage mode is reset.
        Cup.Instance.InitializeCompetition(TournamentsStorage.GetCupFeatures((Tournament)_cupTournamentNumber));
        Cup.Instance.SelectUserTeam(teamType);
        GameManager.Instance.StartNewCup();
        GameManager.Instance.ResetGroupStageMode();
    }

    private void OnGoToLeage(string shortName)
    {
        Leage.Instance.InitializeCompetition();
        Leage.Instance.SelectUserTeam(shortName);
        GameManager.Instance.StartNewLeage();
    }

    public void OnChangeTeamButtonClicked()
    {
        GameManager.Instance.ChangeTeamOnStart();
    }

    public void OnSimulateMatchButtonClicked()
    {
        GameManager.Instance.SimulateMatch();
    }

    public void OnPlayMatchButtonClicked()
    {
        GameManager.Instance.StartMatch();
    }

    public void OnNextMatchButtonClicked()
    {
        GameManager.Instance.GoToNextCupMatch();
    }

    public void OnStartAgainButtonClicked()
    {
        GameManager.Instance.StartCupAgain();
    }

    public void OnPauseButtonClicked()
    {
        GameManager.Instance.PauseMatch();
    }

    public void OnContinueMatchButtonClicked()
    {
        GameManager.Instance.ContinueMatch();
    }

    public void OnBackToMenuButtonClicked()
    {
        GameManager.Instance.BackToMenu();
    }

    public void OnWatchAdForRestartButtonClicked()
    {
        // Both ad handlers pass a WatchAdReason, so the ad code can tell a restart request from a
        // coin request.
        UnityAds.WatchAd(WatchAdReason.MatchRestart);
    }

    public void OnWatchAdForCoinsButtonClicked()
    {
        UnityAds.WatchAd(WatchAdReason.FreeCoins);
    }

    public void OnAboutButtonClicked()
    {
        Application.OpenURL("https://about-page.example/");
    }

    public void OnBuyItemButtonClicked(int index)
    {
        // The index is passed on to Store as given, where it selects both the item and its coin
        // reward.
        Store.Instance.BuyShopItem(index);
    }

    public void OnAchievementsButtonClicked()
    {
        AchievementsHandler.ShowAchievementsUI();
    }

    public void OnStoreButtonClicked()
    {
        GameManager.Instance.GoToStore();
    }

    public void OnLeaderBoardButtonClicked()
    {
        LeaderBoardHandler.ShowLeaderBoardUI();
    }

    public void OnGoalkeeperTutorialFinished()
    {
        MatchLogic.Instance.OnGoalkeeperTutorialFinished();
    }

    public void OnShotTutorialFinished()
    {
        MatchLogic.Instance.OnShotTutorialFinished();
    }
}
