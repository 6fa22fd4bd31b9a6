using UnityEngine;
using Xunit;

/// <summary>
/// Issue 4: cups, the league and friendly matches, booted as the example boots the game and driven
/// through the start screen's and UIInputHandler's buttons and GameManager; the user's match result
/// is stored as the match stores it (from the home side) and applied as on the way back to the menu.
/// </summary>
public class CompetitionTests : GameFixture
{
    const string Login = "Assets.Content.Scripts.Core.UI.Screens.Login.LoginScreen.Close";

    static ICompetition Current => GameManager.Instance.CurrentCompetition;
    static CupData CupSave => DataManagingUtility<CupData>.LoadDataWithBinarryFormatter("/Cup_save.binary");

    void ToStartScreen()
    {
        BootToLogin();
        GameHost.Click(Login);
        Engine.Run(1);
        Assert.True(IsActive("Start"));
    }

    /// <summary>Stores the user's result from the home side, as the match does.</summary>
    static void StoreUserResult(bool userWins)
    {
        var match = Current.CurrentUserMatch;
        var homeWins = userWins == (match.HomeTeam.TeamType == Current.UserTeamModel.TeamType);
        Current.SaveCurrentMatchResult(homeWins ? MatchResult.Won : MatchResult.Lose, homeWins ? 2 : 0, homeWins ? 0 : 2);
    }

    [Fact]
    public void CupIsDrawnSavedContinuedAfterARestartAndPlayedThroughThePlayOffToVictory()
    {
        StartServer();
        ToStartScreen();
        GameHost.Click("StartScreen.OnStartButtonClicked");
        Engine.Run(1);

        Assert.True(IsActive("GroupStage"));
        Assert.Contains("ARGENTINA", GameHost.Screen());
        var save = CupSave;
        Assert.Equal(8, save.Groups.Length);
        Assert.Equal(32, save.Groups.SelectMany(group => group.Teams).Select(team => team.TeamType).Distinct().Count());
        // Half of every group from the weak pool (levels 0-1), half from the strong one (2-3).
        Assert.All(save.Groups, group => Assert.Equal(2, group.Teams.Count(team => team.Level <= 1)));
        Assert.Single(save.Groups, group => group.Teams.Contains(save.UserTeam));
        // The other groups are simulated at once, the user's group waits for the user.
        Assert.All(save.Groups.Where(group => group != save.UserTeamGroup).SelectMany(group => group.Matches), match => Assert.NotEqual(MatchResult.None, match.Result));
        Assert.All(save.UserTeamGroup.Matches, match => Assert.Equal(MatchResult.None, match.Result));

        // A restart before any match: continuing applies nothing (no result is waiting).
        ToStartScreen();
        GameHost.Click("StartScreen.OnContinueButtonClicked");
        Assert.Equal(0, Cup.Instance.CurrentGroupMatchNumber);
        Assert.All(Cup.Instance.UserGroupMatches, match => Assert.Equal(MatchResult.None, match.Result));
        Assert.Equal(save.UserTeamGroup.Teams.Select(team => team.TeamType), Cup.Instance.UserTeamGroup.Teams.Select(team => team.TeamType));

        // Argentina is drawn from the strong pool into the last slot, so it is the guest in every
        // group match: its win is stored as the home side's Lose.
        var first = Cup.Instance.CurrentUserMatch;
        Assert.Equal(TeamInstance.Argentina, first.GuestTeam.TeamType);
        StoreUserResult(true);
        GameManager.Instance.ContinueCup();
        Assert.Equal(1, Cup.Instance.CurrentGroupMatchNumber);
        var user = Cup.Instance.UserTeamModel;
        Assert.Equal((3, 1, 1), (user.Points, user.Won, user.Matches));
        var played = Cup.Instance.UserGroupMatches.Where(match => match.Result != MatchResult.None).ToArray();
        Assert.Equal(2, played.Length);
        Assert.Contains(played, match => match.Result == MatchResult.Lose && match.HomeScore == 0 && match.GuestScore == 2 && match.GuestTeam == user);
        // The other fixture of the matchday shares no team with the user's match.
        Assert.Single(played, match => match.HomeTeam != user && match.GuestTeam != user);

        for (var matchday = 1; matchday < 3; matchday++)
        {
            StoreUserResult(true);
            GameManager.Instance.ContinueCup();
        }
        Assert.True(Cup.Instance.GroupStageIsCompleted);
        Assert.Equal(9, Cup.Instance.UserTeamModel.Points);
        Assert.All(Cup.Instance.UserGroupMatches, match => Assert.NotEqual(MatchResult.None, match.Result));

        GameManager.Instance.StartNewPlayOff();
        Assert.True(IsActive("PlayOff"));
        Assert.Equal(8, Cup.Instance.PlayOffStages[0].Matches.Length);
        var coins = PlayerStatisticsHandler.GetCurrencyCount();
        for (var stage = 0; stage < 4; stage++)
        {
            Assert.Equal(stage == 3, Cup.Instance.NextMatchIsFinal);
            StoreUserResult(true);
            GameManager.Instance.ContinueCup();
            if (stage == 3) break;
            // The next stage pairs the winners: the home side on Won, the guest otherwise.
            var winners = Cup.Instance.PlayOffStages[stage].Matches.Select(match => match.Result == MatchResult.Won ? match.HomeTeam : match.GuestTeam);
            Assert.Equal(winners, Cup.Instance.PlayOffStages[stage + 1].Matches.SelectMany(match => new[] { match.HomeTeam, match.GuestTeam }));
            Assert.All(Cup.Instance.PlayOffStages[stage].Matches, match => Assert.NotEqual(MatchResult.None, match.Result));
        }

        Assert.True(IsActive("Victory"));
        Assert.Equal(TournamentResult.Gold, TournamentsStorage.GetCupFeatures(Tournament.WorldCup).LasTournamentResult);
        Assert.Equal(coins + 4000, PlayerStatisticsHandler.GetCurrencyCount());

        GameHost.Click("VictoryScreen.OnStartNewLeageButtonClicked");
        Assert.False(GameManager.Instance.CupGameSavesExist);
    }

    /// <summary>
    /// Every cup draws the user's team into a group, also the cups with fewer places than teams.
    /// </summary>
    [Fact]
    public void EveryCupDrawsTheUsersTeamIntoOneGroup()
    {
        StartServer();
        ToStartScreen();

        foreach (var features in TournamentsStorage.CupFeaturesList)
        {
            foreach (var team in new[] { TeamInstance.Tunisia, TeamInstance.Argentina })
            {
                Cup.Instance.InitializeCompetition(features);
                Cup.Instance.SelectUserTeam(team);
                Cup.Instance.StartNewCup();

                var save = CupSave;
                Assert.Equal(features.GroupsCount, save.Groups.Length);
                Assert.Single(save.Groups, group => group.Teams.Any(model => model.TeamType == team));
                Assert.Contains(team, new[] { Cup.Instance.CurrentUserMatch.HomeTeam.TeamType, Cup.Instance.CurrentUserMatch.GuestTeam.TeamType });
            }
        }
    }

    [Fact]
    public void LeagueAppliesEachTourAndEndsAfterTheLastOneWithTheUsersPosition()
    {
        StartServer();
        ToStartScreen();
        GameHost.Click("UIInputHandler.OnLeageTournamentSelectButtonClicked 2");

        Assert.True(IsActive("LeageTable"));
        var leage = Leage.Instance;
        Assert.Equal(20, leage.TableTeams.Length);
        Assert.Contains(leage.TableTeams, team => team.TeamType == TeamInstance.Argentina);
        Assert.Equal(0, leage.CurrentTour);

        // A skipped match is simulated and stored, then applied once when the league continues.
        leage.SkipMatch();
        GameManager.Instance.StartLeage();
        Assert.Equal(1, leage.CurrentTour);
        Assert.Equal(1, leage.UserTeamModel.Matches);
        // The first rest-of-league tour (18 matches) was played with the user's match.
        Assert.Equal(2 * (1 + 18), leage.TableTeams.Sum(team => team.Matches));

        // The user wins every match but the last, whose opponent then moves up the final table.
        while (IsActive("LeageTable"))
        {
            StoreUserResult(leage.CurrentTour < 18);
            GameManager.Instance.StartLeage();
        }

        // 19 user matches and 171 others: everyone played everyone once.
        Assert.Equal(18, leage.CurrentTour);
        Assert.All(leage.TableTeams, team => Assert.Equal(19, team.Matches));
        Assert.Equal(leage.TableTeams.Select(team => team.Points).OrderByDescending(points => points), leage.TableTeams.Select(team => team.Points));
        Assert.Equal(TeamInstance.Argentina, leage.TableTeams[0].TeamType);
        Assert.True(IsActive("Victory"));
    }

    [Fact]
    public void FriendlyMatchTakesTwoListedTeamsAndTheChosenDifficultyFactors()
    {
        StartServer();
        ToStartScreen();
        FriendlyMatch.Instance.SetMatchDifficulty(FriendlyMatchDifficulty.Hard);
        GameHost.Click("UIInputHandler.OnSelectFriendlyButtonClicked");

        var listed = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets/Resources/TournamentTeamsList/Friendly.txt")).Split('\n');
        Assert.Same(FriendlyMatch.Instance, Current);
        Assert.Contains(Current.CurrentUserMatch.HomeTeam.Name, listed);
        Assert.Contains(Current.CurrentUserMatch.GuestTeam.Name, listed);
        Assert.Equal((1.8f, 0.5f), (Current.Features.TeamDifficultyFactor, Current.Features.HalfLevelMaximum));
    }

    [Fact]
    public void CupSelectionListsEveryCupAndUnlocksOneOnlyWithEnoughCoins()
    {
        StartServer();
        ToStartScreen();

        var cups = TournamentsStorage.CupFeaturesList;
        Assert.Equal(Enum.GetValues<Tournament>(), cups.Select(cup => cup.TournamentType));
        var largest = TournamentsStorage.GetCupFeatures(Tournament.WorldCup);
        Assert.Equal((8, 4, 2, 4), (largest.GroupsCount, largest.TeamsInGroupCount, largest.TeamsInGroupToPlayOffCount, largest.PlayOffStagesCount));
        Assert.All(cups.Where(cup => cup.TournamentType <= Tournament.ChampionsCup), cup => Assert.Equal(3, cup.PlayOffStagesCount));

        var price = TournamentsStorage.GetCupFeatures(Tournament.Amateur).PriceToUnlock;
        PlayerStatisticsHandler.IncrementCurrencyCount(price - 1 - PlayerStatisticsHandler.GetCurrencyCount());
        GameHost.Click("UIInputHandler.OnTryToUnlockCupTournamentButtonClicked 1");
        Assert.False(TournamentsStorage.Instance.CanBeUnlocked(1));
        GameHost.Click("UIInputHandler.OnUnlockTournamentButtonClicked");
        Assert.False(TournamentsStorage.GetCupFeatures(Tournament.Amateur).IsUnlocked);
        Assert.Equal(price - 1, PlayerStatisticsHandler.GetCurrencyCount());

        PlayerStatisticsHandler.IncrementCurrencyCount(1);
        GameHost.Click("UIInputHandler.OnTryToUnlockCupTournamentButtonClicked 1");
        GameHost.Click("UIInputHandler.OnUnlockTournamentButtonClicked");
        Assert.Equal(0, PlayerStatisticsHandler.GetCurrencyCount());

        // Kept across a restart.
        ToStartScreen();
        Assert.True(TournamentsStorage.GetCupFeatures(Tournament.Amateur).IsUnlocked);
        Assert.False(TournamentsStorage.GetCupFeatures(Tournament.Advanced).IsUnlocked);
        Assert.Equal(0, PlayerStatisticsHandler.GetCurrencyCount());
    }

    [Fact]
    public void ResultsGivePointsAndNoPairOfLevelsSimulatesToNone()
    {
        StartServer();
        TeamModel Model(int level) => new TeamModel { Level = level };

        var (home, guest) = (Model(0), Model(0));
        new Match<TeamModel>(home, guest).SimulateMatch(MatchResult.Won, 2, 1);
        new Match<TeamModel>(home, guest).SimulateMatch(MatchResult.Draw, 1, 1);
        new Match<TeamModel>(home, guest).SimulateMatch(MatchResult.Lose, 0, 3);
        Assert.Equal((4, 3, 1, 1, 1), (home.Points, home.Matches, home.Won, home.Draw, home.Lose));
        Assert.Equal((4, 3, 1, 1, 1), (guest.Points, guest.Matches, guest.Won, guest.Draw, guest.Lose));
        Assert.Throws<ArgumentOutOfRangeException>(() => new Match<TeamModel>(home, guest).SimulateMatch(MatchResult.None, 0, 0));

        for (var h = 0; h <= Team.MaxLevel; h++)
        for (var g = 0; g <= Team.MaxLevel; g++)
        {
            var match = new Match<TeamModel>(Model(h), Model(g));
            match.SimulateMatch();
            var playOff = new Match<TeamModel>(Model(h), Model(g));
            playOff.SimulateMatch(true);
            Assert.NotEqual(MatchResult.None, match.Result);
            Assert.NotEqual(MatchResult.None, playOff.Result);
        }

        // The table: more points first, then more wins.
        var table = new[] { new TeamModel { Name = "a", Points = 3, Won = 0 }, new TeamModel { Name = "b", Points = 4, Won = 1 }, new TeamModel { Name = "c", Points = 4, Won = 0 } };
        Array.Sort(table);
        Assert.Equal("bca", string.Concat(table.Select(team => team.Name)));
    }

    [Fact]
    public void SaveFilesRoundTripWithSharedTeamsAndAFailedLoadGivesNull()
    {
        StartServer();
        Directory.CreateDirectory(_persistentPath);
        var teams = new[] { new TeamModel { Name = "Peru", Level = 0, Points = 3 }, new TeamModel { Name = "Chile", Level = 1 } };
        var group = new Group<TeamModel>(teams, 2);
        DataManagingUtility<CupData>.SaveDataWithBinarryFormatter(new CupData { AllTeams = teams, UserTeam = teams[0], Groups = new[] { group }, CurrentMatch = group.Matches[0] }, "/Cup_save.binary");

        var loaded = CupSave;
        Assert.Equal(3, loaded.UserTeam.Points);
        Assert.Same(loaded.UserTeam, loaded.Groups[0].Teams[0]);
        Assert.Same(loaded.CurrentMatch, loaded.Groups[0].Matches[0]);
        Assert.Same(loaded.AllTeams[1], loaded.CurrentMatch.GuestTeam);

        File.WriteAllText(_persistentPath + "/Cup_save.binary", "not a save");
        Assert.Null(CupSave);
        DataManagingUtility<CupData>.ClearData("/Cup_save.binary");
        Assert.False(DataManagingUtility<CupData>.DataExists("/Cup_save.binary"));
        Assert.Null(CupSave);
    }
}
