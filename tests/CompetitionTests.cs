using UnityEngine;
using Xunit;

/// <summary>
/// Issue 4: the rules under cups and friendly matches (every cup's draw, the friendly's teams and
/// difficulty, match results), on the game booted as the example boots it. The cup and the league
/// walked through the menus to their result screens are in MenuTests.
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
                // Each team once, half of every group from the weak pool; the other groups are
                // simulated at once, the user's group waits for the user.
                var drawn = save.Groups.SelectMany(group => group.Teams).ToArray();
                Assert.Equal(drawn.Length, drawn.Select(model => model.TeamType).Distinct().Count());
                Assert.All(save.Groups, group => Assert.Equal(features.TeamsInGroupCount / 2, group.Teams.Count(model => model.Level <= features.MaxTeamLevel / 2)));
                Assert.All(save.Groups.Where(group => group != save.UserTeamGroup).SelectMany(group => group.Matches), match => Assert.NotEqual(MatchResult.None, match.Result));
                Assert.All(save.UserTeamGroup.Matches, match => Assert.Equal(MatchResult.None, match.Result));
                Assert.Contains(team, new[] { Cup.Instance.CurrentUserMatch.HomeTeam.TeamType, Cup.Instance.CurrentUserMatch.GuestTeam.TeamType });
            }
        }

        // A cup below the user's level keeps the user's team in the strong pool, so the weak pool
        // still fills half of its group (moved there, it took a weak team's place in 1 draw of 24).
        var beginner = TournamentsStorage.GetCupFeatures(Tournament.Beginner);
        for (var draw = 0; draw < 200; draw++)
        {
            Cup.Instance.InitializeCompetition(beginner);
            Cup.Instance.SelectUserTeam(TeamInstance.Argentina);
            Cup.Instance.StartNewCup();
            Assert.Equal(2, Cup.Instance.UserTeamGroup.Teams.Count(model => model.Level == 0));
        }

        // A server team list without the weakest teams: the picked weaker team takes the weakest
        // listed team's place, and the weakest strong-pool team fills up the weak pool.
        var weakest = TeamsDataStorage.GetAllTeams().Where(v => v.Model.Level == 0).Select(v => v.Model.Name).ToList();
        Data.TeamsList.RemoveAll(v => weakest.Contains(v.Name));
        Cup.Instance.InitializeCompetition(TournamentsStorage.GetCupFeatures(Tournament.Master));
        Cup.Instance.SelectUserTeam(TeamInstance.Tunisia);
        Cup.Instance.StartNewCup();
        Assert.Single(CupSave.Groups, group => group.Teams.Any(model => model.TeamType == TeamInstance.Tunisia));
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

        // The two sides are never the same team (1 draw in 20 was, before).
        for (var draw = 0; draw < 200; draw++)
        {
            FriendlyMatch.Instance.PrepareFriendlyMatch();
            Assert.NotSame(Current.CurrentUserMatch.HomeTeam, Current.CurrentUserMatch.GuestTeam);
        }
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
    }
}
