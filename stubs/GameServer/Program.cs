// Stands in for the game's ranking server: answers the JSON calls that the game's RequestManager
// POSTs to http://127.0.0.1:<port>/ with the answers the game reads. The dictionaries, seasons and
// seeded players come from data.json; registered players and sessions live in memory only, so a
// restart forgets the sessions (the game's next call gets error 21 and logs in again).
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var server = new GameServer { Log = true };
            if (args.Length > 1)
            {
                // Optional: minutes until the current season ends, each next season as long (data.json gives days).
                server.SeasonEnd = DateTime.Now.AddMinutes(double.Parse(args[1]));
            }
            server.Start(int.Parse(args[0]));
            Console.WriteLine("Game server stand-in on http://127.0.0.1:{0}/", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public class GameServer
    {
        /// <summary>Error id of a call with an unknown session.</summary>
        public const int SESSION_EXPIRED = 21;
        public const int UNKNOWN_CALL = 1;

        private readonly object _lock = new object();
        private readonly Dictionary<string, Player> _sessions = new Dictionary<string, Player>();
        private HttpListener _listener;
        private Data _data;
        private int _nextLoginId = 1001;
        private TimeSpan _seasonLength;

        public bool Log { get; set; }
        /// <summary>
        /// End of the current (last) season; data.json gives it in days from the start. Once it has
        /// passed, the next call closes the season and starts the next one, as long as this first one.
        /// </summary>
        public DateTime SeasonEnd { get; set; }
        /// <summary>Number of calls answered, by call name.</summary>
        public Dictionary<string, int> Calls { get; } = new Dictionary<string, int>();

        public void Start(int port)
        {
            _data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            if (SeasonEnd == default)
            {
                SeasonEnd = DateTime.Now.AddDays(_data.currentSeasonDaysLeft);
            }
            _seasonLength = SeasonEnd - DateTime.Now;
            _listener = new HttpListener();
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            _listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private async Task Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                string answer;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    var request = JObject.Parse(reader.ReadToEnd());
                    lock (_lock)
                    {
                        answer = JsonConvert.SerializeObject(Answer(request));
                    }
                    if (Log)
                    {
                        Console.WriteLine("{0} -> {1}", request.ToString(Formatting.None), answer.Length > 200 ? answer.Substring(0, 200) + "..." : answer);
                    }
                }
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private object Answer(JObject request)
        {
            var call = (string)request["call"];
            Calls[call] = Calls.TryGetValue(call, out var count) ? count + 1 : 1;
            if (DateTime.Now >= SeasonEnd)
            {
                EndSeason();
            }
            switch (call)
            {
                case "Version":
                    return _data.version;
                case "GetDictionaries":
                    return Dictionaries();
                case "Hash":
                    return (string)request["type"] == "All" ? _data.hash : new JObject { ["Data"] = new JArray() };
                case "Registration":
                    var player = AddPlayer(_nextLoginId++.ToString());
                    return new { sessionId = NewSession(player), player.loginId, player.countryId };
                case "Authorization":
                    return new { sessionId = NewSession(FindPlayer((JArray)request["data"])) };
            }
            if (!_sessions.TryGetValue((string)request["sessionId"] ?? string.Empty, out var caller))
            {
                return new { error = SESSION_EXPIRED };
            }
            switch (call)
            {
                case "GetSeasonEndTime":
                    // Whole minutes, rounded up: a season with seconds left is not over yet.
                    var left = TimeSpan.FromMinutes(Math.Ceiling((SeasonEnd - DateTime.Now).TotalMinutes));
                    return new { seasonId = _data.seasons.Last().id, days = left.Days, hours = left.Hours, minutes = left.Minutes };
                case "GetSeasonFinalData":
                    return new { data = _data.seasons.Where(season => season.teams != null).Select(season => new { seasonId = season.id, season.players, season.teams }) };
                case "GetAllSeasonInfo":
                    return new { data = _data.seasons.Select(season => new { seasonId = season.id, season.name, season.start, end = season.end ?? SeasonEnd.ToString("yyyy-MM-dd") }) };
                case "GetTeamRankings":
                    return new { data = _data.teams.Select(team => new { teamId = team.id, team.ranking }) };
                case "GetCountryRankings":
                    return new { data = _data.players.Where(player => player.countryId == caller.countryId).OrderByDescending(player => player.ranking)
                        .Select((player, i) => new { name = "player" + player.loginId, player.ranking, position = i + 1 }) };
                case "GetWorldRankings":
                    return new { data = _data.players.OrderByDescending(player => player.ranking)
                        .Select((player, i) => new { position = i + 1, name = "player" + player.loginId, player.countryId, player.ranking }) };
                case "AddId":
                    foreach (var id in request["data"])
                    {
                        if ((string)id["type"] == "Facebook") caller.facebookId = (string)id["name"];
                        if ((string)id["type"] == "Mobile") caller.mobileId = (string)id["name"];
                    }
                    return new { };
                case "ChangeCountry":
                    caller.countryId = (int)request["countryId"];
                    return new { };
                case "SetRankings":
                    var teamRanking = 0;
                    foreach (var points in request["data"])
                    {
                        var team = _data.teams.First(item => item.id == (int)points["teamId"]);
                        team.ranking += (int)points["ranking"];
                        caller.ranking += (int)points["ranking"];
                        teamRanking = team.ranking;
                    }
                    return new { playerRanking = caller.ranking, teamRanking };
            }
            return new { error = UNKNOWN_CALL };
        }

        /// <summary>
        /// Closes the current season, its finalists the top three teams and players of the rankings
        /// now, and starts the next one.
        /// </summary>
        private void EndSeason()
        {
            var season = _data.seasons.Last();
            season.end = SeasonEnd.ToString("yyyy-MM-dd");
            season.teams = JArray.FromObject(_data.teams.OrderByDescending(team => team.ranking).Take(3)
                .Select((team, i) => new { teamId = team.id, position = i + 1, team.ranking }));
            season.players = JArray.FromObject(_data.players.OrderByDescending(player => player.ranking).Take(3)
                .Select((player, i) => new { position = i + 1, player.countryId, playerName = "player" + player.loginId, player.ranking }));
            _data.seasons.Add(new Season { id = season.id + 1, name = "Season " + (season.id + 1), start = DateTime.Now.ToString("yyyy-MM-dd") });
            SeasonEnd = DateTime.Now + _seasonLength;
        }

        private object Dictionaries()
        {
            var keys = _data.localization.Keys.ToList();
            return new
            {
                countrysList = _data.countries.Select(country => new { country.id, country.name, country.description }),
                continentsList = _data.continents.Select(continent => new { continent.id, continent.name, continent.description }),
                continents = _data.continents.SelectMany(continent => continent.countries.Select(countryId => new { countryId, continentId = continent.id })),
                teamsList = _data.teams.Select(team => new { team.id, team.name, team.shortName, team.ranking, difficulty = team.level }),
                languagesList = _data.languages.Select(language => new { languagesId = language.id, language.name }),
                localizationKeyList = keys.Select((key, i) => new { keyId = i + 1, key }),
                localizationsList = _data.languages.SelectMany((language, l) => keys.Select((key, i) => new { languagesId = language.id, keysId = i + 1, data = _data.localization[key][l] })),
                tournaments = _data.tournaments.Select(tournament => new { tournamentsId = tournament.id, tournament.name }),
                tournamentsList = _data.tournaments.SelectMany(tournament => tournament.teams.Select(teamId => new { tournamentsId = tournament.id, teamId }))
            };
        }

        /// <summary>
        /// The player with the first listed id; an id this server does not know (it keeps players in
        /// memory only) is taken as that player's.
        /// </summary>
        private Player FindPlayer(JArray ids)
        {
            var type = (string)ids[0]["type"];
            var name = (string)ids[0]["name"];
            var player = _data.players.FirstOrDefault(item => (type == "Facebook" ? item.facebookId : type == "Mobile" ? item.mobileId : item.loginId) == name);
            if (player == null)
            {
                player = AddPlayer(type == "Login" ? name : _nextLoginId++.ToString());
                player.facebookId = type == "Facebook" ? name : null;
                player.mobileId = type == "Mobile" ? name : null;
            }
            return player;
        }

        private Player AddPlayer(string loginId)
        {
            var player = new Player { loginId = loginId, countryId = _data.countries[0].id };
            _data.players.Add(player);
            return player;
        }

        private string NewSession(Player player)
        {
            var sessionId = Guid.NewGuid().ToString("N");
            _sessions[sessionId] = player;
            return sessionId;
        }

        private class Data
        {
            public JObject version;
            public JObject hash;
            public Named[] countries;
            public Named[] continents;
            public Team[] teams;
            public Named[] languages;
            public Dictionary<string, string[]> localization;
            public Tournament[] tournaments;
            public List<Season> seasons;
            public int currentSeasonDaysLeft;
            public List<Player> players;
        }

        private class Named
        {
            public int id;
            public string name;
            public string description;
            public int[] countries;
        }

        private class Team
        {
            public int id;
            public string name;
            public string shortName;
            public int level;
            public int ranking;
        }

        private class Tournament
        {
            public int id;
            public string name;
            public int[] teams;
        }

        private class Season
        {
            public int id;
            public string name;
            public string start;
            public string end;
            public JArray teams;
            public JArray players;
        }

        private class Player
        {
            public string loginId;
            public int countryId;
            public int ranking;
            public string facebookId;
            public string mobileId;
        }
    }
}
