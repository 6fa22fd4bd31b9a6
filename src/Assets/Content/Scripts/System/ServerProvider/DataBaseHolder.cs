/*
 * Holds the server's data in public properties, which the server provider fills and the screens
 * read; it loads nothing itself. Initialize must run before use. It keeps the object across scene
 * loads and sets every collection, and SeasonEndTime, to a new empty instance, so readers find
 * empty data rather than null. SessionId, PlayerInformation and SeasonEnd are not touched by
 * Initialize.
 */
using System.Collections.Generic;
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using Assets.Content.Scripts.System.ServerProvider.ServerRequest;
using UnityEngine;

namespace Assets.Content.Scripts.System.ServerProvider
{
    /// <summary>
    /// The server data in memory, filled by the server provider and read by the screens.
    /// </summary>
    public class DataBaseHolder : MonoBehaviour
    {
        public string SessionId { get; set; }
        public PlayerInformation PlayerInformation { get; set; }
        public List<PlayerStatistic> PlayerStatistic { get; set; }
        public bool SeasonEnd { get; set; }
        /// <summary>
        /// SeasonTimer reads this to start its countdown. While counting, it rewrites the Days,
        /// Hours and Minutes each frame.
        /// </summary>
        public SeasonEndTime SeasonEndTime { get; set; }
        public Dictionary<int, SeasonPlayersFinalistsData[]> SeasonPlayersFinalists { get; set; }
        public Dictionary<int, List<SeasonTeamsFinalistsData>> SeasonTeamsFinalists { get; set; }
        public List<AllSeasonsInfo> AllSeasonsInfo { get; set; }
        public List<TeamsRankings> TeamsList { get; set; }
        public List<CountryRankings> CountrysRankings { get; set; }
        public List<WorldRankings> WorldRankings { get; set; }
        public List<CountrysList> CountrysList { get; set; }
        public List<SQLite.Continents> Continents { get; set; }
        public List<ContinentsList> ContinentsList { get; set; }
        public List<SQLite.Tournaments> Tournaments { get; set; }
        public List<TournamentsList> TournamentsList { get; set; }
        public Dictionary<string, string> Languages { get; set; }

        /// <summary>
        /// Kept across scene loads, starting with empty data.
        /// </summary>
        public void Initialize()
        {
            // Staying alive across loads keeps data filled in the first scene available to the
            // menu and match scenes.
            DontDestroyOnLoad(gameObject);
            // Calling Initialize again drops everything loaded so far, because each collection is
            // replaced, not cleared.
            PlayerStatistic = new List<PlayerStatistic>();
            SeasonEndTime = new SeasonEndTime();
            SeasonPlayersFinalists = new Dictionary<int, SeasonPlayersFinalistsData[]>();
            SeasonTeamsFinalists = new Dictionary<int, List<SeasonTeamsFinalistsData>>();
            AllSeasonsInfo = new List<AllSeasonsInfo>();
            TeamsList = new List<TeamsRankings>();
            CountrysRankings = new List<CountryRankings>();
            WorldRankings = new List<WorldRankings>();
            CountrysList = new List<CountrysList>();
            Continents = new List<SQLite.Continents>();
            ContinentsList = new List<ContinentsList>();
            Tournaments = new List<SQLite.Tournaments>();
            TournamentsList = new List<TournamentsList>();
            Languages = new Dictionary<string, string>();
        }
    }
}
