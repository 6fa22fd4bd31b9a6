using Assets.Content.Scripts.Core.Pawn;
using Assets.Content.Scripts.System.ServerProvider.ServerRequest;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 6: the user's match played in the match scene (MatchLogic over the gameplay kit stand-in)
/// and what it leaves behind, through a Beginner cup started as the example starts it.
/// </summary>
public class MatchTests : GameFixture
{
    static MatchLogic Match => MatchLogic.Instance;

    static void Click(string line)
    {
        GameHost.Click(line);
        Engine.Run(2);
    }

    static string Texts => GameHost.Screen();

    /// <summary>
    /// Logs in (the tutorials seen before) and starts a Beginner cup with the first team
    /// (ARGENTINA), drawn again until its first match is away if asked.
    /// </summary>
    void StartCup(bool away = false)
    {
        StartServer();
        BootToLogin();
        PlayerPrefs.SetInt("ShotTutorialShown", 1);
        PlayerPrefs.SetInt("GoalkeeperTutorialShown", 1);
        Click("Assets.Content.Scripts.Core.UI.Screens.Login.LoginScreen.Close");
        for (var draw = 0; draw == 0 || away && Cup.Instance.CurrentUserMatch.HomeTeam == Cup.Instance.UserTeamModel; draw++)
        {
            Assert.True(draw < 20);
            Click("UIInputHandler.OnBackToStartScreenButtonClicked");
            Click("UIInputHandler.OnCupTournamentSelectButtonClicked 0");
            Click("StartScreen.OnStartButtonClicked");
        }
    }

    /// <summary>
    /// One round: the user's shot (a top corner scores, a wide one misses), then the AI's, which
    /// the user's keeper saves by diving to the ball's side (a Beginner AI never reaches a top
    /// corner; a shot off target misses anyway).
    /// </summary>
    static void Round(bool score)
    {
        Match.OnShotInput(score ? 0.9f : 2f, score ? 0.9f : 0.5f);
        Engine.Run(3.1f);
        var x = Ball.BallTransform.position.x / 3.66f;
        Match.OnGoalkeeperInput(x < -1f / 3 ? PawnMoveDirection.Left : x > 1f / 3 ? PawnMoveDirection.Right : PawnMoveDirection.Center);
        Engine.Run(1);
    }

    static void Rounds(params bool[] goals)
    {
        foreach (var goal in goals) Round(goal);
    }

    static bool ResultShown => Texts.Contains("resultTitle");

    int ServerTeamRanking(TeamInstance team)
    {
        var json = JsonConvert.SerializeObject(new SessionRequest(CallType.GetTeamRankings, Data.SessionId));
        var answer = JObject.Parse(new HttpClient().PostAsync($"http://127.0.0.1:{Port}/", new StringContent(json)).Result.Content.ReadAsStringAsync().Result);
        return answer["data"].First(t => (int)t["teamId"] == (int)team).Value<int>("ranking");
    }

    [Fact]
    public void PlaysTheCurrentCupMatchByTypedShotsWithPauseAndResultView()
    {
        StartCup();
        Click("UIInputHandler.OnPlayMatchButtonClicked");
        Assert.False(IsActive("GroupStage"));
        Assert.Contains("userTeamName: Argentina", Texts);

        Click("UIInputHandler.OnPauseButtonClicked");
        Match.OnShotInput(0.9f, 0.9f);
        Engine.Run(5);
        Assert.Equal(0, Match.CountGoalMe);
        Assert.Contains("currentMatchView: ARG", Texts);
        Click("UIInputHandler.OnContinueMatchButtonClicked");

        Rounds(true, false, true, true, false);
        Assert.Contains("userGoalsCount: 3", Texts);
        Assert.Contains("aiGoalsCount: 0", Texts);
        Assert.Contains("resultTitle: YOU WON", Texts);
        Assert.Contains("resultConclusion: +3 POINTS", Texts);
        Assert.Contains("homeShotsHolder: 5", Texts);
        Assert.Contains("homeMissesHolder: 2", Texts);
        Assert.Contains("guestAccuracyHolder: 0%", Texts);
        Assert.Contains("rewardValueHolder: +6", Texts);
    }

    /// <summary>
    /// The user's first match is away; the result goes into the cup from the home side and is
    /// applied when the menu returns; statistics and both rankings go up by the match's points.
    /// </summary>
    [Fact]
    public void AfterAnAwayWinTheResultIsSavedFromTheHomeSideAndStatisticsAndRankingsGoUp()
    {
        StartCup(away: true);
        var user = Cup.Instance.UserTeamModel;
        var teamRanking = ServerTeamRanking(user.TeamType);
        var cupShots = Cup.Instance.Statistics.Shots;
        Click("UIInputHandler.OnPlayMatchButtonClicked");

        Rounds(false, true, false, false, false);
        Assert.Equal((int)MatchResult.Lose, PlayerPrefs.GetInt(CupParameters.LastMatchResultSaveKey));
        Assert.Equal(0, PlayerPrefs.GetInt(CupParameters.LastMatchHomeScoreSaveKey));
        Assert.Equal(1, PlayerPrefs.GetInt(CupParameters.LastMatchGuestScoreSaveKey));
        Assert.Equal(4, Data.PlayerInformation.Ranking);
        Assert.Equal(teamRanking + 4, ServerTeamRanking(user.TeamType));
        Assert.Equal(1, Data.PlayerStatistic.Last().SelfGoals);

        Click("UIInputHandler.OnBackToMenuButtonClicked");
        Assert.True(IsActive("GroupStage"));
        Assert.Equal((1, 3), (Cup.Instance.UserTeamModel.Won, Cup.Instance.UserTeamModel.Points));
        Assert.Equal(cupShots + 5, Cup.Instance.Statistics.Shots);
        var statistics = PlayerStatisticsHandler.PlayerStatistics;
        Assert.Equal((5, 4, 1, 1, 4), (statistics.Shots, statistics.Misses, statistics.ScoredGoals, statistics.MatchVictories, statistics.TotalScore));
    }

    [Fact]
    public void EndsAfterTurnsPerMatchEachEvenWhenDecidedEarly()
    {
        StartCup();
        Click("UIInputHandler.OnPlayMatchButtonClicked");
        Rounds(true, true, true, false);
        Assert.False(ResultShown);

        Round(true);
        Assert.True(ResultShown);
        Assert.Equal(4, Match.CountGoalMe);
        Match.OnShotInput(0.9f, 0.9f);
        Engine.Run(5);
        Assert.Equal(4, Match.CountGoalMe);
    }

    [Fact]
    public void ExtraTurnsOnlyForATiedPlayOffMatch()
    {
        StartCup();
        Click("UIInputHandler.OnPlayMatchButtonClicked");
        Rounds(false, false, false, false, false);
        Assert.Contains("resultTitle: DRAW", Texts);

        for (var i = 0; i < 2; i++)
        {
            Click("UIInputHandler.OnBackToMenuButtonClicked");
            Click("UIInputHandler.OnPlayMatchButtonClicked");
            Rounds(true, false, false, false, false);
        }
        Click("UIInputHandler.OnBackToMenuButtonClicked");
        GameManager.Instance.StartNewPlayOff();
        Engine.Run(2);
        Assert.True(Cup.Instance.InPlayOff);
        Click("UIInputHandler.OnPlayMatchButtonClicked");

        Rounds(false, false, false, false, false);
        Assert.False(ResultShown);
        Round(false);
        Assert.False(ResultShown);
        Round(true);
        Assert.Contains("resultTitle: YOU WON", Texts);
        Assert.Contains("resultConclusion: YOU GO TO THE NEXT STAGE", Texts);
        Assert.Contains("homeShotsHolder: 7", Texts);
    }

    /// <summary>
    /// The banner shows before a shot whose goal the other side could no longer answer, and goes
    /// once the shot is taken.
    /// </summary>
    [Fact]
    public void MatchBallShowsWhenAGoalWouldDecideTheMatch()
    {
        StartCup();
        Click("UIInputHandler.OnPlayMatchButtonClicked");
        Rounds(true, true);
        Assert.False(IsActive("MatchBall"));
        Round(true);
        Assert.True(IsActive("MatchBall"));

        Match.OnShotInput(2f, 0.5f);
        Engine.Run(0.6f);
        Assert.False(IsActive("MatchBall"));
    }

    /// <summary>Accuracy is over all the player's shots, not the last match's.</summary>
    [Fact]
    public void AccuracyCountsEveryShotOfEveryMatch()
    {
        StartCup();
        Click("UIInputHandler.OnPlayMatchButtonClicked");
        Rounds(true, true, true, false, false);
        Assert.Equal(60, PlayerStatisticsHandler.PlayerStatistics.Accuracy);
        Assert.Contains("homeAccuracyHolder: 60%", Texts);

        Click("UIInputHandler.OnBackToMenuButtonClicked");
        Click("UIInputHandler.OnPlayMatchButtonClicked");
        Rounds(true, false, false, false, false);
        Assert.Equal(40, PlayerStatisticsHandler.PlayerStatistics.Accuracy);
    }
}
