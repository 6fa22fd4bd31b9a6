/*
 * Drives the game's menus end to end and checks them three ways: against a text dump of the
 * visible UI, against non-public view fields read by reflection, and against saved state in
 * PlayerPrefs, the storage classes and the game's singletons. Each test reaches the start screen
 * through BootToStart and then clicks named handlers through Click, which also runs the engine so
 * the click's effects have landed before the next assertion. Calling BootToStart a second time
 * reboots the client without starting the server again, which is how a restart is simulated with
 * the server's data kept. PlayCupMatch stores a result and continues the cup without playing a
 * match, so tests can walk through group days and play-off stages quickly.
 */
using System.Reflection;
using Assets.Content.Scripts.Core;
using Assets.Content.Scripts.Core.UI;
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.Core.UI.Screens;
using Assets.Content.Scripts.Core.UI.Screens.Cup.GroupStage;
using Assets.Content.Scripts.Core.UI.Screens.HallOfFame;
using Assets.Content.Scripts.Core.UI.Screens.Start;
using Assets.Content.Scripts.Core.UI.Screens.Start.Ticker;
using Assets.Content.Scripts.System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Issue 5: the menus, booted and clicked as the example does (GameHost), against the server
/// stand-in; then GameManager's branches.
/// </summary>
public class MenuTests : GameFixture
{
    /// <summary>
    /// Re-read on every access, so each assertion sees the UI as it is after the latest click or
    /// engine step, not a cached dump.
    /// </summary>
    static string Screen => GameHost.Screen();
    static GameManager Game => GameManager.Instance;
    static UIController Ui => ApplicationController.Instance.UiController;
    static TeamModel User => Cup.Instance.UserTeamModel;

    /// <summary>
    /// The line is a handler name, optionally followed by an argument (as in
    /// "TeamSelection.OnSelectTeamButtonClicked 5"). The engine then runs for a step of 1, so
    /// whatever the click started has run before the caller reads the screen.
    /// </summary>
    static void Click(string line)
    {
        GameHost.Click(line);
        Engine.Run(1);
    }

    /// <summary>
    /// xUnit creates a new instance of the class for each test, so this flag only keeps a second
    /// BootToStart within the same test from starting the server again.
    /// </summary>
    bool _serverStarted;

    void BootToStart()
    {
        // Later boots in the same test reuse the running server, so saved rankings, seasons and
        // statistics survive the simulated restart.
        if (!_serverStarted) StartServer();
        _serverStarted = true;
        BootToLogin();
        // Every boot must end on the start screen; the assertion stops the test here if it ended
        // elsewhere.
        Click("LoginScreen.Close");
        Assert.Contains("== Start ==", Screen);
    }

    /// <summary>
    /// Walks from the runtime type up through its base types with DeclaredOnly, because a private
    /// field declared on a base class is not returned when asking the derived type. Each level is
    /// asked only for its own fields. An unknown name throws ArgumentException carrying the name,
    /// and a wrong T fails at the cast.
    /// </summary>
    static T Field<T>(object target, string name)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (field != null) return (T)field.GetValue(target);
        }
        throw new ArgumentException(name);
    }

    /// <summary>
    /// Picks the first found instance whose GameObject is active in the hierarchy, so a screen
    /// object that exists but is hidden is skipped; First throws if none is shown.
    /// </summary>
    static T Shown<T>() where T : Component => Object.FindObjectsOfType<T>().First(v => v.gameObject.activeInHierarchy);

    /// <summary>Stores the user's current result as the match does (from the home side, with the
    /// match counted in the statistics) and continues the cup as the start screen's continue
    /// button does.</summary>
    static void PlayCupMatch(bool userWins)
    {
        // The result is stored from the home side. Example: the user is the guest and should win,
        // so userIsHome is false and homeWins is (true == false), which is false; the stored
        // result is Lose 1:3 for the home team, which means a 3:1 win for the user.
        var match = Cup.Instance.CurrentUserMatch;
        var userIsHome = match.HomeTeam.TeamType == User.TeamType;
        var homeWins = userWins == userIsHome;
        Game.CurrentCompetition.SaveCurrentMatchResult(homeWins ? MatchResult.Won : MatchResult.Lose, homeWins ? 3 : 1, homeWins ? 1 : 3);
        // Counts the match in the competition statistics; these later drive values such as
        // "matchesValue: 7".
        Game.CurrentCompetition.UpdateCompetitionStatistics(new UncommonMatchStatistics());
        Click("GameManager.ContinueCup");
    }

    /// <summary>
    /// The user's entry in its group table; its match count shows whether a matchday was applied
    /// exactly once.
    /// </summary>
    static int UserMatches => Cup.Instance.UserTeamGroup.Teams.First(v => v.TeamType == User.TeamType).Matches;

    [Fact]
    public void StartScreenPickerWrapsAndIsKeptTickerStepsSeasonShowsDaysOrHoursAndButtonsFollowTheSave()
    {
        BootToStart();
        var start = Shown<StartScreen>();

        Assert.Contains("teamInStartScreen: ARGENTINA | 1 | 32", Screen);
        // The picker wraps: left from team 1 of 32 goes to team 32.
        Click("StartScreen.OnLeftTeamSelectionButtonClicked");
        Assert.Contains("teamInStartScreen: TUNISIA | 32 | 32", Screen);
        // Right twice goes 32, then 1, then 2.
        Click("StartScreen.OnRightTeamSelectionButtonClicked");
        Click("StartScreen.OnRightTeamSelectionButtonClicked");
        Assert.Contains("teamInStartScreen: BRAZIL | 2 | 32", Screen);
        // The picked index is persisted at once under CURRENT_TEAM.
        Assert.Equal(2, PlayerPrefs.GetInt("CURRENT_TEAM"));

        // The ranking table, best first; the top rows take the highlight colours.
        var rows = Field<ElementInRatingView[]>(start, "_teamInRatingViews");
        Assert.Equal(new[] { "ARGENTINA", "1500" }, new[] { rows[0].NameHolder.text, rows[0].PointsHolder.text });
        // Row i takes highlight colour i, so the second row shows the colour at index 1.
        Assert.Equal(Field<Color[]>(start, "_ratingHighlightColors")[1], rows[1].NameHolder.color);

        // The ticker holds two players; one scrolled out takes the next, until all were shown.
        var ticker = Field<Ticker>(start, "_ticker");
        var views = Field<TickerContentView[]>(ticker, "_tickerContentViews");
        // At the start the first view shows player 0 with its ranking, and the second view starts
        // with player 1.
        Assert.Contains($"ticker: {Data.CountrysRankings[0].Name} | {Data.CountrysRankings[0].Ranking} | {Data.CountrysRankings[1].Name}", Screen);
        // An x of -1300 places the first view out of sight, which makes it take the next player
        // not yet shown, player 2.
        views[0].TickerContentViewTransform.anchoredPosition = new Vector2(-1300, 0);
        Engine.Run(0.5f);
        // Only the first ticker line is checked, and only its start, because what follows belongs
        // to the second view.
        Assert.StartsWith($"ticker: {Data.CountrysRankings[2].Name} | ", Screen.Split('\n').First(v => v.Contains("ticker:")).Trim());

        // Shown again after another screen, the ticker starts over and steps one player at a time
        // (into its next element).
        views[0].TickerContentViewTransform.anchoredPosition = Vector2.zero;
        // Two more players give the ticker entries to step through after it starts over.
        Data.CountrysRankings.Add(new Assets.Content.Scripts.System.ServerProvider.SQLite.CountryRankings(0, "player201", 300, 4));
        Data.CountrysRankings.Add(new Assets.Content.Scripts.System.ServerProvider.SQLite.CountryRankings(0, "player202", 200, 5));
        // Leaving for another screen and coming back resets the ticker.
        Ui.ShowScreen(ScreenType.Options);
        Ui.ShowScreen(ScreenType.Start);
        views[0].TickerContentViewTransform.anchoredPosition = new Vector2(-1300, 0);
        Engine.Run(0.35f);
        views[0].TickerContentViewTransform.anchoredPosition = Vector2.zero;
        // Player 0 is expected in the first view and player 2 in the next; the trailing newline
        // pins the end of the line, so no further entry may follow.
        Assert.Contains($"ticker: {Data.CountrysRankings[0].Name} | {Data.CountrysRankings[0].Ranking} | {Data.CountrysRankings[2].Name} | {Data.CountrysRankings[2].Ranking}\n", Screen);

        // Season: days, one day, hours, and the urgent background at the critical day count.
        Assert.Contains("seasonInfoView: 10 DAYS LEFT | SEASON 3", Screen);
        var urgent = new Sprite();
        // The private field is declared on StartScreen itself, so a direct GetField is enough; a
        // fresh sprite makes the identity check below unambiguous.
        typeof(StartScreen).GetField("_urgentBackground", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(start, urgent);
        // One day uses the singular form and is the count that switches to the urgent background.
        Data.SeasonEndTime.Days = 1;
        Ui.ShowScreen(ScreenType.Start);
        Assert.Contains("1 DAY LEFT", Screen);
        Assert.Same(urgent, Field<Image>(start, "_seasonBackgroundHolder").sprite);
        // With zero days left the remaining hours are shown instead.
        Data.SeasonEndTime.Days = 0;
        Data.SeasonEndTime.Hours = 5;
        Ui.ShowScreen(ScreenType.Start);
        Assert.Contains("5 HOURS LEFT", Screen);

        // No saved cup: the new-game objects show; a started cup turns them over and highlights
        // the user's team in the ranking table.
        Assert.False(Field<GameObject[]>(start, "_gameExistsStateObjects")[0].activeSelf);
        // Starting a cup creates the save that the state objects below follow.
        Click("StartScreen.OnStartButtonClicked");
        Assert.Contains("== GroupStage ==", Screen);
        Ui.ShowScreen(ScreenType.Start);
        Assert.True(Field<GameObject[]>(start, "_gameExistsStateObjects")[0].activeSelf);
        Assert.False(Field<GameObject[]>(start, "_gameAbsendStateObjects")[0].activeSelf);
        // The user's team, BRAZIL after the picker above, is expected in the second ranking row,
        // and only that row is highlighted.
        Assert.True(Field<GameObject>(rows[1], "_highlightedBackground").activeSelf);
        Assert.False(Field<GameObject>(rows[0], "_highlightedBackground").activeSelf);
    }

    [Fact]
    public void TeamSelectionRatingHallOfFameAndSeasonCompletedScreensShowTheirData()
    {
        BootToStart();

        Click("StartScreen.OnShowAllTeamsButtonClicked");
        Assert.Contains("== TeamSelection ==", Screen);
        // Picking team 5 from the full list returns to the start screen with SPAIN at position 5.
        Click("TeamSelection.OnSelectTeamButtonClicked 5");
        Assert.Contains("teamInStartScreen: SPAIN | 5 | 32", Screen);

        // The last two constructor values appear as "4 | 2" in the match list below.
        Data.PlayerStatistic.Insert(0, new Assets.Content.Scripts.System.ServerProvider.SQLite.PlayerStatistic(1, 5, 7, 4, 2));
        // Eleven older matches before it; the latest ten are shown, the oldest not.
        Data.PlayerStatistic.InsertRange(0, Enumerable.Range(0, 11).Select(i => new Assets.Content.Scripts.System.ServerProvider.SQLite.PlayerStatistic(i, 5, 7, 9, i)));
        Click("StartScreen.OnRatingButtonClicked");
        var rating = Shown<Assets.Content.Scripts.Core.UI.Screens.Rating.RatingScreen>();
        Assert.Contains("1 | ARGENTINA | 1500", Screen);
        // Switches the rating screen to its players tab, which lists world rankings.
        Click("press Players");
        Assert.Contains($"1 | {Data.WorldRankings[0].Name} | {Data.WorldRankings[0].Ranking}", Screen);
        // Single also asserts that the user appears exactly once in the country list.
        var me = Field<ElementInRatingView[]>(rating, "_playerInCountryRatingViews").Single(v => v.NameHolder.text == "player" + Data.PlayerInformation.Name);
        Assert.True(Field<GameObject>(me, "_highlightedBackground").activeSelf);
        Assert.Contains("matchViewPrefab(Clone): 4 | 2", Screen);
        // The entry built with i = 0 is the oldest, so it is the one left out; the newline pins
        // the whole entry.
        Assert.DoesNotContain("matchViewPrefab(Clone): 9 | 0\n", Screen);
        Click("RatingScreen.ShowPersonalStatistics");
        Assert.Contains("personalStatisticsView:", Screen);
        Click("RatingScreen.Close");

        // Eleven seasons, ten of them finished: the first panel takes four, each further one three.
        for (var id = 4; id <= 11; id++)
        {
            Data.AllSeasonsInfo.Add(new Assets.Content.Scripts.System.ServerProvider.SQLite.AllSeasonsInfo(id, id, "Season " + id, "2030-01-01", "2030-02-01"));
            Data.SeasonPlayersFinalists[id - 1] = Data.SeasonPlayersFinalists[2];
            Data.SeasonTeamsFinalists[id - 1] = Data.SeasonTeamsFinalists[2];
        }
        Click("StartScreen.OnHallOfFameButtonClicked");
        // Newest season first, with dates shown as month-day.
        Assert.Contains("SEASON 11 | 01-01 | 02-01", Screen);
        Assert.Contains("SEASON 2 | 04-01 | 06-30", Screen);
        // The team with the lowest position value is expected on the first row.
        var teams = Data.SeasonTeamsFinalists[2].OrderBy(v => v.position).First();
        Assert.Contains($"1 | {ApplicationController.Instance.ContentProvider.GetTeamName(teams.teamId).ToUpper()} | {teams.ranking}", Screen);
        // The players tab: the first toggle switched off leaves the second on.
        Field<Toggle[]>(Field<object>(Shown<HallOfFameScreen>(), "_tabTogglesGroup"), "_contentToggles")[0].isOn = false;
        var player = Data.SeasonPlayersFinalists[2].OrderBy(v => v.position).First();
        Assert.Contains($"1 | {player.playerName.ToUpper()} | {player.ranking}", Screen);

        // The season-completed screen shows the same top player as the hall of fame.
        Ui.ShowScreen(ScreenType.SeasonCompletedScreen);
        Assert.Contains("== SeasonCompletedScreen ==", Screen);
        Assert.Contains($"{player.playerName.ToUpper()} | {player.ranking}", Screen);
        Click("SeasonCompletedScreen.OnGoToHallOfFameButtonClicked");
        Assert.Contains("== HallOfFameScreen ==", Screen);
    }

    [Fact]
    public void OptionsNewGameWarningDeletesTheSavedCupAndCupSelectionUnlocksOnlyWithEnoughCoins()
    {
        BootToStart();
        Click("StartScreen.OnOptionsButtonClicked");
        Assert.Contains($"nameHolder: player{Data.PlayerInformation.Name}", Screen);
        // With no saved cup there is nothing for a new game to replace, so the button is off.
        Assert.False(Field<Button>(Shown<Assets.Content.Scripts.Core.UI.Screens.Options.OptionsScreen>(), "_startNewGameButton").interactable);
        Click("OptionsScreen.OnChangeCountryButtonClicked");
        Assert.Contains("== CountrySelectionScreen ==", Screen);
        Ui.ShowScreen(ScreenType.Start);

        // Starting a cup and going back leaves a saved cup, which turns the button on.
        Click("StartScreen.OnStartButtonClicked");
        Click("UIInputHandler.OnBackToStartScreenButtonClicked");
        Click("StartScreen.OnOptionsButtonClicked");
        Assert.True(Field<Button>(Shown<Assets.Content.Scripts.Core.UI.Screens.Options.OptionsScreen>(), "_startNewGameButton").interactable);
        // The warning shows the stage and the current match of the cup it would delete.
        Click("OptionsScreen.OnStartNewGameButtonClicked");
        Assert.Contains("currentStageInfo: GROUP STAGE", Screen);
        Assert.Contains($"currentMatchView: {Cup.Instance.CurrentUserMatch.HomeTeam.ShortName.ToUpper()} | ", Screen);
        // Confirming deletes the save and returns to Options.
        Click("NewLeageWarningScreen.OnStartNewLeageButtonClicked");
        Assert.Contains("== Options ==", Screen);
        Assert.False(Game.CupGameSavesExist);

        // Unlocking the champions cup (price 4000): a coin short the button stays off and the cup
        // locked; with the price it unlocks, the coins are spent, and it stays so after a restart.
        Click("UIInputHandler.OnSelectCupButtonClicked");
        Assert.Contains("tournamentViews6: CHAMPIONSCUP | 4000 | 2500", Screen);
        var unlockButton = Field<Button>(OldUIController.Instance, "_unlockButton");
        // 3999 coins, one short of the 4000 price.
        PlayerStatisticsHandler.IncrementCurrencyCount(3999);
        Click("UIInputHandler.OnTryToUnlockCupTournamentButtonClicked 6");
        Assert.Contains("== old UI: unlockWindow ==", Screen);
        Assert.False(unlockButton.interactable);
        // Clicking the disabled unlock anyway neither unlocks the cup nor spends coins.
        Click("UIInputHandler.OnUnlockTournamentButtonClicked");
        Assert.False(TournamentsStorage.GetCupFeatures(Tournament.ChampionsCup).IsUnlocked);
        Assert.Equal(3999, PlayerStatisticsHandler.GetCurrencyCount());
        // The extra coin brings the balance exactly to the price.
        PlayerStatisticsHandler.IncrementCurrencyCount(1);
        Click("UIInputHandler.OnTryToUnlockCupTournamentButtonClicked 6");
        Assert.True(unlockButton.interactable);
        Click("UIInputHandler.OnUnlockTournamentButtonClicked");
        Assert.DoesNotContain("unlockWindow", Screen);
        Assert.True(TournamentsStorage.GetCupFeatures(Tournament.ChampionsCup).IsUnlocked);
        // Exactly the price is spent, leaving zero.
        Assert.Equal(0, PlayerStatisticsHandler.GetCurrencyCount());
        // The unlock and the spent coins must both survive a restart.
        BootToStart();
        Assert.True(TournamentsStorage.GetCupFeatures(Tournament.ChampionsCup).IsUnlocked);
        Assert.Equal(0, PlayerStatisticsHandler.GetCurrencyCount());

        Click("UIInputHandler.OnStoreButtonClicked");
        Assert.Contains("== Store ==", Screen);
    }

    [Fact]
    public void OneCupRunsFromTheStartButtonToTheVictoryAndStartedAgainToTheSecondPlace()
    {
        BootToStart();
        Click("StartScreen.OnStartButtonClicked");
        // Before a match is played the team may be changed: the cup (and what it counted) is
        // dropped for the picker.
        Game.CurrentCompetition.UpdateCompetitionStatistics(new UncommonMatchStatistics());
        Click("UIInputHandler.OnChangeTeamButtonClicked");
        Assert.Contains("== Start ==", Screen);
        Assert.False(Game.CupGameSavesExist);
        // A CupMarker of zero marks that no cup is started.
        Assert.Equal(0, Cup.Instance.CupMarker);
        Click("StartScreen.OnStartButtonClicked");
        Assert.Contains("groupView: ", Screen);
        var groupStage = Shown<GroupStageScreen>();
        // The first run wins the final; the second, started again, loses it.
        foreach (var winFinal in new[] { true, false })
        {
            // Three group matchdays, each one applied through PlayCupMatch.
            for (var day = 1; day <= 3; day++)
            {
                Assert.Contains("== GroupStage ==", Screen);
                Click("UIInputHandler.OnNextMatchButtonClicked");
                Assert.Contains("screenTitleHolder: NEXT MATCH", Screen);
                PlayCupMatch(true);
                // The matchday applies the user's match and the group's other one.
                Assert.Equal(day, UserMatches);
                // Each matchday settles two group matches: after day 2, four results are set.
                Assert.Equal(2 * day, Cup.Instance.UserGroupMatches.Count(match => match.Result != MatchResult.None));
            }

            // The finished group stage turns the screen's button into the play-off start; each
            // stage pairs the winners of the one before.
            Assert.True(Field<GameObject>(groupStage, "_groupStageMask").activeSelf);
            // Invoked directly, since the button is only reachable through the private field.
            Field<Button>(groupStage, "_startPlayOffButton").onClick.Invoke();
            Engine.Run(1);
            // Stages 0 to 2 lead into stage 3, the final played after the loop.
            for (var stage = 0; stage < 3; stage++)
            {
                Assert.Contains("== PlayOff ==", Screen);
                PlayCupMatch(true);
                // A Won result means the home team won, so the winners are the home team or the
                // guest.
                var winners = Cup.Instance.PlayOffStages[stage].Matches.Select(match => match.Result == MatchResult.Won ? match.HomeTeam : match.GuestTeam);
                // The next stage lists the winners in pairs, in the same order as the matches
                // before it.
                Assert.Equal(winners, Cup.Instance.PlayOffStages[stage + 1].Matches.SelectMany(match => new[] { match.HomeTeam, match.GuestTeam }));
            }
            Click("UIInputHandler.OnNextMatchButtonClicked");
            Assert.Contains("screenTitleHolder: FINAL", Screen);
            PlayCupMatch(winFinal);

            Assert.Contains(winFinal ? "== Victory ==" : "== SecondPlace ==", Screen);
            Assert.Contains(User.Name.ToUpper(), Screen);
            Assert.Equal(winFinal ? TournamentResult.Gold : TournamentResult.Silver, TournamentsStorage.GetCupFeatures(Tournament.WorldCup).LasTournamentResult);
            // After each run the balance is 4000: the win pays 4000 and the second place leaves it
            // unchanged.
            Assert.Equal(4000, PlayerStatisticsHandler.GetCurrencyCount());
            Assert.Equal(1, PlayerStatisticsHandler.PlayerStatistics.TournamentVictories);
            Assert.Equal(winFinal ? 0 : 1, PlayerStatisticsHandler.PlayerStatistics.SecondPlaces);
            // The second run ends at the second place.
            if (!winFinal) break;
            // The statistics count this cup's matches only: the dropped cup cleared them.
            Assert.Contains("matchesValue: 7", Screen);
            // After a restart the ended cup is not continued, so it is not paid again.
            BootToStart();
            // Continuing an ended cup returns to the start screen without paying the reward again.
            Click("StartScreen.OnContinueButtonClicked");
            Assert.Contains("== Start ==", Screen);
            Assert.Equal((4000, 1), (PlayerStatisticsHandler.GetCurrencyCount(), PlayerStatisticsHandler.PlayerStatistics.TournamentVictories));

            // The same cup again with the same team, from a new draw.
            Click("UIInputHandler.OnStartAgainButtonClicked");
            Assert.Equal(0, UserMatches);
            // Three participations are expected at this point.
            Assert.Equal(3, PlayerStatisticsHandler.PlayerStatistics.Participations);
        }
    }

    [Fact]
    public void LeagueStartsWithThePickedTeamContinuesAfterARestartAndEndsOnAResultScreen()
    {
        BootToStart();
        // Right once from ARGENTINA picks BRAZIL, the team the league below is checked against.
        Click("StartScreen.OnRightTeamSelectionButtonClicked");
        Click("UIInputHandler.OnSelectLeageButtonClicked");
        Assert.Contains("== old UI: leageSelectionScreen ==", Screen);
        // League number 2; the same argument reopens it after the restart.
        Click("UIInputHandler.OnLeageTournamentSelectButtonClicked 2");
        Assert.Contains("== LeageTable ==", Screen);
        Assert.DoesNotContain("leageSelectionScreen", Screen);
        Assert.Contains("matchDayNumberHolder: 1", Screen);
        // The highlighted, shown row named BRAZIL; First throws if the user's row is missing or
        // not highlighted.
        var brazil = Object.FindObjectsOfType<TeamInLeageTableView>().First(v => v.gameObject.activeInHierarchy && v.IsHighlighted && Field<Text>(v, "_nameHolder").text == "BRAZIL");
        Assert.Equal(OldUIController.Instance.HighlightColor, Field<Text>(brazil, "_nameHolder").color);
        // A simulated match plays a whole tour and moves the match day from 1 to 2.
        Click("UIInputHandler.OnSimulateMatchButtonClicked");
        Assert.Contains("matchDayNumberHolder: 2", Screen);

        // After a restart the league resumes at match day 2, with the user's first match kept.
        BootToStart();
        Click("UIInputHandler.OnLeageTournamentSelectButtonClicked 2");
        Assert.Contains("matchDayNumberHolder: 2", Screen);
        Assert.Equal(1, Leage.Instance.UserTeamModel.Matches);

        // A tour plays the user's match and the rest of the league's (18 matches a tour).
        Assert.Equal(2 * (1 + 18), Leage.Instance.TableTeams.Sum(team => team.Matches));

        // Tours 2 to 19 complete 19 tours, one match per team each.
        for (var tour = 2; tour <= 19; tour++) Click("UIInputHandler.OnSimulateMatchButtonClicked");
        // Everyone played everyone once; the result screen follows the user's place in the table.
        var table = Leage.Instance.TableTeams;
        Assert.All(table, team => Assert.Equal(19, team.Matches));
        // The table is expected already ordered by points, highest first.
        Assert.Equal(table.Select(team => team.Points).OrderByDescending(points => points), table.Select(team => team.Points));
        var place = Array.FindIndex(table, team => team.TeamType == TeamInstance.Brazil);
        // Place 0 leads to Victory, place 1 to SecondPlace, and any lower place to Defeat.
        Assert.Contains(place == 0 ? "== Victory ==" : place == 1 ? "== SecondPlace ==" : "== Defeat ==", Screen);
        Assert.Contains("BRAZIL", Screen);
        Assert.True(Screen.Contains("== SecondPlace ==") || Screen.Contains("matchesValue: 19"));

        // Reopened after a restart, the ended league is neither concluded nor counted again.
        var matches = MatchesCounter.MatchesCount;
        BootToStart();
        Click("UIInputHandler.OnLeageTournamentSelectButtonClicked 2");
        Assert.Contains("== LeageTable ==", Screen);
        Assert.Equal(matches, MatchesCounter.MatchesCount);
        // Dropped, the league is no longer marked as started.
        Click("UIInputHandler.OnChangeTeamButtonClicked");
        // Changing team drops the league and clears its marker to zero.
        Assert.Equal(0, Leage.Instance.LeageMarker);
    }

    [Fact]
    public void ASavedCupContinuesAfterARestartAndAPendingResultIsAppliedOnce()
    {
        BootToStart();
        Click("StartScreen.OnStartButtonClicked");
        Click("UIInputHandler.OnNextMatchButtonClicked");
        // Plays the user's first group match, so the saved group has one result.
        Click("UIInputHandler.OnSimulateMatchButtonClicked");
        // The group's line is captured so it can be compared word for word after the restart.
        var group = Screen.Split('\n').First(v => v.Contains("groupView:"));

        // Nothing pending: the saved cup comes back as it was.
        BootToStart();
        Assert.True(Game.CupGameSavesExist);
        Click("StartScreen.OnContinueButtonClicked");
        Assert.Contains("== GroupStage ==", Screen);
        Assert.Contains(group, Screen);
        Assert.Equal(1, UserMatches);
        // The cup's statistics are kept in its save.
        Assert.Equal(1, DataManagingUtility<CupData>.LoadDataWithBinarryFormatter("/Cup_save.binary").CupStatistics.Matches);

        // A result the match stored before the restart is applied by the continue, once.
        Game.CurrentCompetition.SaveCurrentMatchResult(MatchResult.Draw, 2, 2);
        BootToStart();
        Click("StartScreen.OnContinueButtonClicked");
        // The continue applies the pending draw: two matches, and the group moves to match number
        // 2.
        Assert.Equal(2, UserMatches);
        Assert.Equal(2, Cup.Instance.CurrentGroupMatchNumber);
        // Continuing again must not apply the same result a second time.
        Click("GameManager.ContinueCup");
        Assert.Equal(2, UserMatches);

        // A new cup started over the saved one counts its statistics from zero.
        Click("UIInputHandler.OnBackToStartScreenButtonClicked");
        // Starting over the saved cup resets the competition statistics to zero matches.
        Click("StartScreen.OnStartButtonClicked");
        Assert.Equal(0, Game.CurrentCompetition.Statistics.Matches);
    }

    [Fact]
    public void OldUiSwitchesItsScreensAndHighlightsAndScreensAreLocalisedWhenShown()
    {
        BootToStart();
        var old = OldUIController.Instance;
        Click("UIInputHandler.OnSelectLeageButtonClicked");
        Assert.Contains("== old UI: leageSelectionScreen ==", Screen);
        // Called directly; the old UI shows only one of its screens at a time.
        old.ShowOptionsScreen();
        Assert.Contains("== old UI: optionsScreen ==", Screen);
        Assert.DoesNotContain("leageSelectionScreen", Screen);

        // The user's row in the group table takes the highlight; the change-team button is
        // offered until the user's team has played.
        Click("StartScreen.OnStartButtonClicked");
        // The group table's rows are reached through the screen's private group view.
        var rows = Field<TeamInLeageTableView[]>(Field<GroupView>(Shown<GroupStageScreen>(), "_groupView"), "_teamsInGroup");
        var user = rows.Single(v => v.IsHighlighted);
        Assert.Equal(User.Name.ToUpper(), Field<Text>(user, "_nameHolder").text);
        Assert.Equal(old.HighlightColor, Field<Text>(user, "_nameHolder").color);
        // The change-team buttons are indexed by game mode, so the cup's button is at the value of
        // GameMode.Cup.
        var changeTeam = Field<Button[]>(old, "_changeTeamButtons")[(int)GameMode.Cup].gameObject;
        Assert.True(changeTeam.activeSelf);
        // Once the user has played, the change-team button is hidden.
        PlayCupMatch(true);
        Assert.False(changeTeam.activeSelf);
        Assert.Equal(User.Name.ToUpper(), Field<Text>(rows.Single(v => v.IsHighlighted), "_nameHolder").text);
        // Rows that are not highlighted keep the default colour.
        Assert.Equal(old.DefaultColor, Field<Text>(rows.First(v => !v.IsHighlighted), "_nameHolder").color);

        // A localised label on a screen takes the text of its key when the screen shows.
        var options = Field<List<ScreenIdentifier>>(Ui, "_screenIdentifiers").First(v => v.ScreenType == ScreenType.Options).ScreenRootGameObject;
        var label = new GameObject("title", typeof(Text), typeof(LocalisationController));
        label.transform.SetParent(options.transform, false);
        // The key is private, so it is set by reflection before the screen is shown.
        typeof(LocalisationController).GetField("_key", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(label.GetComponent<LocalisationController>(), "title_start");
        Click("UIInputHandler.OnOptionsButtonClicked");
        // Shown with the screen, the label takes the text of its key.
        Assert.Contains("title: Main menu", Screen);
    }

    [Fact]
    public void AUserLastInItsGroupMissesThePlayOffAndIsShownTheDefeat()
    {
        BootToStart();
        Click("StartScreen.OnStartButtonClicked");
        // Three losses put the user last in its group.
        for (var day = 0; day < 3; day++) PlayCupMatch(false);
        Assert.Equal(User.TeamType, Cup.Instance.UserTeamGroup.Teams.Last().TeamType);

        // Starting the play-off without the user ends the cup on the Defeat screen.
        Click("GameManager.StartNewPlayOff");
        Assert.Contains("== Defeat ==", Screen);
        // No coins are paid and no result is recorded.
        Assert.Equal(0, PlayerStatisticsHandler.GetCurrencyCount());
        Assert.Equal(TournamentResult.None, TournamentsStorage.GetCupFeatures(Tournament.WorldCup).LasTournamentResult);
        // The Defeat screen's button returns to Start and removes the saved cup.
        Click("DefeatScreen.OnStartNewLeageButtonClicked");
        Assert.Contains("== Start ==", Screen);
        Assert.False(Game.CupGameSavesExist);
    }

    [Fact]
    public void AMatchStartedFromTheMenuIsAppliedWhenTheMenuComesBackAndRaisesTheAd()
    {
        BootToStart();
        Click("StartScreen.OnStartButtonClicked");
        // The current GameManager, kept to check that coming back from the match scene reuses it.
        var kept = Game;
        var ads = 0;
        Action onAd = () => ads++;
        // The event is static, so the handler is removed in finally; otherwise it would still
        // count ads in later tests.
        GameManager.OnShowAd += onAd;
        try
        {
            Click("UIInputHandler.OnNextMatchButtonClicked");
            Click("UIInputHandler.OnPlayMatchButtonClicked");
            Assert.Equal(LevelLoader.MatchSceneName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Click("UIInputHandler.OnPauseButtonClicked");
            // Pausing sets the time scale to 0, and continuing sets it back to 1.
            Assert.Equal(0f, Time.timeScale);
            Click("UIInputHandler.OnContinueMatchButtonClicked");
            Assert.Equal(1f, Time.timeScale);

            var userIsHome = Cup.Instance.CurrentUserMatch.HomeTeam.TeamType == User.TeamType;
            // A 3:0 win for the user, stored from the home side: Won 3:0 when the user is home,
            // otherwise Lose 0:3.
            Game.CurrentCompetition.SaveCurrentMatchResult(userIsHome ? MatchResult.Won : MatchResult.Lose, userIsHome ? 3 : 0, userIsHome ? 0 : 3);
            Click("UIInputHandler.OnBackToMenuButtonClicked");
            // Back in the menu, the same GameManager remains and is the only one.
            Assert.Same(kept, Game);
            Assert.Single(Object.FindObjectsOfType<GameManager>());
            Assert.Contains("== GroupStage ==", Screen);
            Assert.Equal(1, UserMatches);
            // The user's win earns 3 points in the group table.
            Assert.Equal(3, Cup.Instance.UserTeamGroup.Teams.First(v => v.TeamType == User.TeamType).Points);
            // Returning to the menu raises the ad event exactly once.
            Assert.Equal(1, ads);
        }
        finally
        {
            GameManager.OnShowAd -= onAd;
        }
    }
}
