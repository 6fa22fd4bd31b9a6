/*
 * Boots the game to its login screen through the GameFixture helpers and checks start-up, server
 * sync and the offline cache against the shared Data model, the rendered screen text, the server's
 * per-call counters and files under the persistent path. The server is started, stopped or
 * restarted at chosen moments so a step fails or a session stops being accepted. Order matters in
 * each test: server state and event subscriptions are set before the frames that use them run.
 * Engine.Run advances the game by the given number of seconds.
 */
using System.Reflection;
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.Core.UI.Screens.QuickLoadingScreen;
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider;
using Newtonsoft.Json.Linq;
using SQLite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Issue 3: start-up, server sync and the offline cache, booted as the example boots the game,
/// against the server stand-in on a free loopback port (GameFixture).
/// </summary>
public class StartupTests : GameFixture
{
    /// <summary>
    /// Tests read IsOffline and call AddNewId through this concrete type; the cast throws
    /// InvalidCastException if ApplicationController holds another provider.
    /// </summary>
    static ServerProviderMainController Provider => (ServerProviderMainController)ApplicationController.Instance.ServerProvider;
    /// <summary>
    /// Counts how many times the server received the named call, 0 for a call it never got, so
    /// tests can compare counts before and after a step.
    /// </summary>
    int Calls(string call) => _server.Calls.TryGetValue(call, out var count) ? count : 0;
    /// <summary>
    /// Resolves the player's current country id to its display name, so country checks compare
    /// names such as Russia or Brazil.
    /// </summary>
    static string CountryName => ApplicationController.Instance.ContentProvider.GetCountryName(Data.PlayerInformation.CountryId);

    /// <summary>Another player's game posting to the server directly.</summary>
    static JObject Post(string json) =>
        JObject.Parse(new HttpClient().PostAsync($"http://127.0.0.1:{Port}/", new StringContent(json)).Result.Content.ReadAsStringAsync().Result);


    [Fact]
    public void FirstStartDownloadsTheDictionariesRegistersAndShowsThePlayerOnTheLoginScreen()
    {
        // Nothing is stored yet, so this boot registers the player and downloads the dictionaries
        // before the login screen opens.
        StartServer();
        BootToLogin();

        Assert.Contains("== LoginScreen ==", GameHost.Screen());
        Assert.Contains("player1001", GameHost.Screen());
        Assert.Contains("Russia", GameHost.Screen());
        Assert.Equal(32, Data.TeamsList.Count);
        Assert.Equal("Main menu", Data.Languages["title_start"]);
        // The Russian file is written to Configs while English is loaded into Data.Languages, so
        // downloaded dictionaries are kept on disk beyond the active language.
        Assert.Contains("Главное меню", File.ReadAllText(Path.Combine(_persistentPath, "Configs", "Russian.json")));
        Assert.Equal(new[] { 1, 2, 3 }, Data.AllSeasonsInfo.Select(season => season.SeasonId));
        Assert.Equal(2, Data.SeasonPlayersFinalists.Count);
        Assert.Equal(3, Data.SeasonTeamsFinalists[2].Count);
        Assert.Equal(10, Data.SeasonEndTime.Days);
        Assert.Contains(Data.CountrysRankings, player => player.Name == "player1001");
        Assert.Equal("player104", Data.WorldRankings[0].Name);
    }

    [Fact]
    public void LaterStartAuthorizesWithTheStoredLoginAndReusesTheCachedDictionaries()
    {
        StartServer();
        BootToLogin();
        // The second boot on the same persistent path finds the stored login and the cached
        // dictionaries, so each count below stays at one: Registration from the first boot,
        // Authorization from the second.
        BootToLogin();

        Assert.Equal(1, Calls("Registration"));
        Assert.Equal(1, Calls("Authorization"));
        Assert.Equal(1, Calls("GetDictionaries"));
        // Name holds the bare id; the login screen shows it as player1001.
        Assert.Equal("1001", Data.PlayerInformation.Name);
        Assert.Equal(32, Data.TeamsList.Count);
        Assert.Equal("Main menu", Data.Languages["title_start"]);
        Assert.Contains("player1001", GameHost.Screen());
    }

    /// <summary>
    /// A registered player whose server goes down at any step of a later start still reaches the
    /// login screen, the failed step and every later one read from the cache.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData("Version")]
    [InlineData("Authorization")]
    [InlineData("GetSeasonEndTime")]
    [InlineData("GetSeasonFinalData")]
    [InlineData("GetAllSeasonInfo")]
    [InlineData("GetCountryRankings")]
    public void OfflineRegisteredPlayerStartsFromTheCache(string lastAnsweredCall)
    {
        StartServer();
        BootToLogin();
        var complete = false;
        // The count after the first boot, so the wait below stops at the second start's own
        // request of that call rather than the first boot's.
        var answered = lastAnsweredCall == null ? 0 : Calls(lastAnsweredCall);
        if (lastAnsweredCall == null)
        {
            // With no call named, the server is down before the second boot, so even the version
            // check fails.
            StopServer();
        }
        Boot();
        // Set once the provider reports its initialization finished, whether it ended online or
        // offline.
        EventsHolder.Instance.ServerProviderInitializeCompliteEvent += () => complete = true;
        if (lastAnsweredCall != null)
        {
            // Lets the named call be answered once more, then drops the server so the next step
            // fails.
            RunUntil(() => Calls(lastAnsweredCall) > answered);
            StopServer();
        }
        RunUntil(() => complete);
        // One more frame after completion so the screen text reflects the state that follows it.
        Engine.Run(1);

        Assert.True(Provider.IsOffline);
        Assert.Contains("== LoginScreen ==", GameHost.Screen());
        Assert.Contains("player1001", GameHost.Screen());
        Assert.Equal(32, Data.TeamsList.Count);
        Assert.Equal("Main menu", Data.Languages["title_start"]);
        Assert.Equal(3, Data.AllSeasonsInfo.Count);
        Assert.Equal(2, Data.SeasonPlayersFinalists.Count);
        Assert.Equal(3, Data.SeasonTeamsFinalists[1].Count);
        Assert.Equal(10, Data.SeasonEndTime.Days);
        Assert.Contains(Data.CountrysRankings, player => player.Name == "player1001");
        Assert.NotEmpty(Data.WorldRankings);
    }

    /// <summary>Each drop starts the online check, which clears the offline flag once the server answers.</summary>
    [Fact]
    public void TheOnlineCheckRunsAgainAtALaterDrop()
    {
        StartServer();
        BootToLogin();
        // Two rounds show the online check starts again at a later drop, not only the first.
        for (var drop = 0; drop < 2; drop++)
        {
            StopServer();
            // 120 seconds without the server, enough for the provider to set its offline flag.
            Engine.Run(120);
            Assert.True(Provider.IsOffline);
            RestartServer();
            // 20 seconds are enough for the check to reach the restarted server and clear the
            // flag.
            Engine.Run(20);
            Assert.False(Provider.IsOffline);
        }
    }

    [Fact]
    public void OfflineFirstStartShowsNoInternetWhoseRefreshTriesAgain()
    {
        // No server is running: a first start has nothing cached and cannot register.
        Boot();
        Engine.Run(5);
        Assert.True(IsActive("NoInternetScreen"));

        StartServer();
        // Refresh retries the start now that the server answers, and the player is registered
        // exactly once.
        GameHost.Click("NoInternetScreen.OnRefreshButtonClicked");
        Engine.Run(5);

        Assert.False(IsActive("NoInternetScreen"));
        Assert.Equal("1001", Data.PlayerInformation.Name);
        Assert.Equal(1, Calls("Registration"));
    }

    /// <summary>
    /// A first start whose dictionaries download fails goes on to registration, which has no
    /// fallback: the no-internet screen.
    /// </summary>
    [Fact]
    public void OfflineDuringTheDictionariesDownloadGoesOnToRegistration()
    {
        StartServer();
        Boot();
        // Waits for the version check to be answered, then drops the server so the dictionaries
        // download after it fails.
        RunUntil(() => Calls("Version") == 1);
        StopServer();
        Engine.Run(5);

        Assert.True(IsActive("NoInternetScreen"));
    }

    [Fact]
    public void RankingsRefreshEvery120SecondsUnderTheQuickLoadingOverlay()
    {
        StartServer();
        BootToLogin();
        // A second player registers directly and sets a ranking of 900 for team 32, data the game
        // has not yet fetched.
        var session = Post("{\"call\":\"Registration\"}")["sessionId"];
        Post("{\"call\":\"SetRankings\",\"sessionId\":\"" + session + "\",\"data\":[{\"teamId\":32,\"ranking\":900}]}");
        var overlayDuringRefresh = new List<bool>();
        // Records, for each refresh event, whether the loading overlay is showing at that moment.
        EventsHolder.Instance.UpdateServerDataEvent += status => overlayDuringRefresh.Add(IsActive("QuickLoadingScreen"));
        // The spinner moves a whole step each tick: 0.1 + 0.2 at the first, as it shows.
        var spinner = typeof(QuickLoadingScreen).GetField("_circleBarIcon", BindingFlags.Instance | BindingFlags.NonPublic);
        var fillWhenShown = 0f;
        EventsHolder.Instance.UpdateServerDataEvent += status =>
        {
            if (status == ServerDataUpdateStatus.Start) fillWhenShown = ((Image)spinner.GetValue(Object.FindObjectOfType<QuickLoadingScreen>())).fillAmount;
        };

        // 118 seconds after login only the login's own ranking fetch has run; 3 more cross the
        // 120-second mark and trigger the second.
        Engine.Run(118);
        Assert.Equal(1, Calls("GetTeamRankings"));
        Engine.Run(3);

        Assert.Equal(2, Calls("GetTeamRankings"));
        // Two events, each raised while the overlay was up.
        Assert.Equal(new[] { true, true }, overlayDuringRefresh);
        Assert.Equal(0.3f, fillWhenShown, 3);
        Assert.False(IsActive("QuickLoadingScreen"));
        Assert.True(IsActive("LoginScreen"));
        Assert.Equal(1935, Data.TeamsList.First(team => team.TeamId == 32).Ranking);
        // player1002 is the player registered through Post, now in this player's country rankings
        // with the 900 it set.
        Assert.Contains(Data.CountrysRankings, player => player.Name == "player1002" && player.Ranking == 900);
    }

    [Fact]
    public void CountryChangeFromTheCountryListMovesThePlayerAndReloadsTheCountryRankings()
    {
        StartServer();
        BootToLogin();
        GameHost.Click("Assets.Content.Scripts.Core.UI.Screens.Login.LoginScreen.OnChangeCountryButtonClicked");
        Engine.Run(1);
        // Selects Brazil by invoking its view's button directly.
        UnityEngine.Object.FindObjectsOfType<CountryView>().First(view => view.NameHolder.text == "Brazil").SelectButton.onClick.Invoke();
        Engine.Run(2);

        Assert.False(IsActive("CountrySelectionScreen"));
        Assert.Equal("Brazil", CountryName);
        // The country rankings now list Brazil's players, with player104 ahead of the moved
        // player.
        Assert.Equal(new[] { "player104", "player1001" }, Data.CountrysRankings.Select(player => player.Name));
        // A fresh boot shows the change was kept beyond the running session.
        BootToLogin();
        Assert.Equal("Brazil", CountryName);
    }

    [Fact]
    public void ExpiredSessionReauthorizesAndTheChainGoesOn()
    {
        StartServer();
        BootToLogin();
        var oldSession = Data.SessionId;
        // The restart drops the session from login, so the next refresh meets an expired session.
        RestartServer();
        var ends = 0;
        EventsHolder.Instance.UpdateServerDataEvent += status => ends += status == ServerDataUpdateStatus.End ? 1 : 0;

        // 121 seconds passes the 120-second refresh.
        Engine.Run(121);

        // The one Authorization is the re-login; the chain then goes on to GetWorldRankings and
        // ends once.
        Assert.Equal(1, Calls("Authorization"));
        Assert.Equal(1, Calls("GetWorldRankings"));
        Assert.Equal(1, ends);
        Assert.NotEqual(oldSession, Data.SessionId);
        // The server accepts the new session: its answer has no error field.
        Assert.Null(Post("{\"call\":\"GetTeamRankings\",\"sessionId\":\"" + Data.SessionId + "\"}")["error"]);
    }

    [Fact]
    public void AddNewIdLinksAFacebookIdKeptInTheIdentityFileForTheNextLogin()
    {
        StartServer();
        BootToLogin();
        var status = (ServerProviderResponseStatus?)null;
        EventsHolder.Instance.AddNewIdResponseEvent += response => status = response;
        // Links fb42 to the current player; the result is read from AddNewIdResponseEvent.
        Provider.AddNewId("fb42", null);
        Engine.Run(1);

        Assert.Equal(ServerProviderResponseStatus.Done, status);
        Assert.Contains("fb42", File.ReadAllText(Path.Combine(_persistentPath, "DataBase", "PlayerIdentiytData.json")));
        RestartServer();
        // After the restart, the boot logs in with fb42 read from the identity file; the first
        // boot registered, so this is the only Authorization.
        BootToLogin();
        Assert.Equal("fb42", Data.PlayerInformation.Name);
        Assert.Equal(1, Calls("Authorization"));
    }

    /// <summary>
    /// A season with seconds left counts down from a whole minute; its end passes on the server,
    /// which closes it, and the game's reload at zero gets the next season and the ended one's finalists.
    /// </summary>
    [Fact]
    public void SeasonTimerAtZeroReloadsIntoTheNextSeasonOnceTheServerClosedTheLast()
    {
        // 30 seconds ahead; the game shows it as one minute left.
        _server.SeasonEnd = DateTime.Now.AddSeconds(30);
        StartServer();
        BootToLogin();
        Assert.Equal(1, Data.SeasonEndTime.Minutes);
        // The server's season end moves to now so the server has closed the season when the game
        // asks after its own countdown.
        _server.SeasonEnd = DateTime.Now;

        // At 59 seconds the game still holds season 3; two more pass zero and trigger the reload.
        Engine.Run(59);
        Assert.Equal(3, Data.SeasonEndTime.SeasonId);
        Engine.Run(2);

        Assert.Equal(4, Data.SeasonEndTime.SeasonId);
        Assert.Equal(1, Data.SeasonEndTime.Minutes);
        Assert.Equal(new[] { 1, 2, 3, 4 }, Data.AllSeasonsInfo.Select(season => season.SeasonId));
        // Finalists of the ended season 3 are under key 3.
        Assert.Equal("player104", Data.SeasonPlayersFinalists[3][0].playerName);
        Assert.Equal(1500, Data.SeasonTeamsFinalists[3][0].ranking);
        // Leaving the login screen shows the current season's name on the next screen.
        GameHost.Click("Assets.Content.Scripts.Core.UI.Screens.Login.LoginScreen.Close");
        Assert.Contains("currentSeasonNameHolder: SEASON 4", GameHost.Screen());
    }

    /// <summary>A country change sent with an expired session is sent again after the re-login.</summary>
    [Fact]
    public void CountryChangeAfterTheSessionExpiredIsResentAndClosesTheList()
    {
        StartServer();
        BootToLogin();
        // The restart expires the session before the country change is sent.
        RestartServer();
        GameHost.Click("Assets.Content.Scripts.Core.UI.Screens.Login.LoginScreen.OnChangeCountryButtonClicked");
        Engine.Run(1);
        GameHost.Click("press Brazil");
        Engine.Run(2);

        Assert.Equal(1, Calls("Authorization"));
        // Counted twice: the rejected send and the resend after re-authorization.
        Assert.Equal(2, Calls("ChangeCountry"));
        Assert.False(IsActive("CountrySelectionScreen"));
        Assert.Equal("Brazil", CountryName);
    }

    [Fact]
    public void StaleDatabaseIsRebuiltKeepingThePlayer()
    {
        StartServer();
        BootToLogin();
        Engine.Reset();
        using (var db = new SQLiteConnection(Path.Combine(_persistentPath, "GameData.db")))
        {
            // user_version 0 marks the schema as stale; emptying TeamsRankings shows the tables
            // are refilled, not only restamped.
            db.Execute("PRAGMA user_version = 0");
            db.Execute("DELETE FROM TeamsRankings");
        }
        BootToLogin();

        // The dictionaries are downloaded again, while the stored player is reused without a new
        // registration.
        Assert.Equal(2, Calls("GetDictionaries"));
        Assert.Equal(1, Calls("Registration"));
        Assert.Equal("1001", Data.PlayerInformation.Name);
        Assert.Equal(32, Data.TeamsList.Count);
        using (var db = new SQLiteConnection(Path.Combine(_persistentPath, "GameData.db")))
        {
            // The rebuilt database is stamped with version 1.
            Assert.Equal(1, db.ExecuteScalar<int>("PRAGMA user_version"));
        }
    }
}
