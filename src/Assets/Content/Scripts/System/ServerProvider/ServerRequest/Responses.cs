/*
 * Describes the JSON answers of the game server, which RequestManager deserializes with
 * Newtonsoft.Json after checking the error id. Field names must match the JSON keys, which
 * Json.NET matches without regard to case. Keys missing from an answer leave their fields at 0,
 * false or null. Nested classes describe the items of the arrays in their answer.
 */
namespace Assets.Content.Scripts.System.ServerProvider.ServerRequest
{
    /// <summary>
    /// Every answer; a non-zero error id is raised as EventsHolder.ServerError instead of the answer.
    /// </summary>
    public class BaseResponse
    {
        /// <summary>
        /// RequestManager reads this key itself before deserializing. A missing key counts as 0, so
        /// such an answer still reaches the callback.
        /// </summary>
        public int error;
    }

    public class AllVersionResponse : BaseResponse
    {
        public bool critical;
        public int build;
        public string db;
        public string cont;
    }

    public class DictionaryResponse : BaseResponse
    {
        public NamedItem[] countrysList;
        public NamedItem[] continentsList;
        public CountryContinent[] continents;
        public TeamItem[] teamsList;
        public LanguageItem[] languagesList;
        public LocalizationKeyItem[] localizationKeyList;
        public Localization[] localizationsList;
        public TournamentItem[] tournaments;
        public TournamentTeam[] tournamentsList;

        /// <summary>
        /// Shared by countrysList and continentsList, whose items carry the same id, name and
        /// description fields.
        /// </summary>
        public class NamedItem
        {
            public int id;
            public string name;
            public string description;
        }

        public class CountryContinent
        {
            public int countryId;
            public int continentId;
        }

        public class TeamItem
        {
            public int id;
            public string name;
            public string shortName;
            public int ranking;
            public int difficulty;
        }

        public class LanguageItem
        {
            public int languagesId;
            public string name;
        }

        public class LocalizationKeyItem
        {
            public int keyId;
            public string key;
        }

        public class TournamentItem
        {
            public int tournamentsId;
            public string name;
        }

        public class TournamentTeam
        {
            public int tournamentsId;
            public int teamId;
        }
    }

    /// <summary>
    /// One translated text: language, key and text.
    /// </summary>
    public class Localization
    {
        public int languagesId;
        public int keysId;
        public string data;
    }

    public class AllHashResponse : BaseResponse
    {
        public string art;
        public string sound;
        public string configs;
    }

    public class HashResponse : BaseResponse
    {
        /// <summary>
        /// Filled from a lower-case data key even though the field is capitalized, because Json.NET
        /// falls back to case-insensitive matching.
        /// </summary>
        public string[] Data;
    }

    public class RegistrationResponse : BaseResponse
    {
        public string sessionId;
        public string loginId;
        public int countryId;
    }

    public class AuthorizationResponse : BaseResponse
    {
        public string sessionId;
    }

    public class SeasonEndTimeResponse : BaseResponse
    {
        public int seasonId;
        public int days;
        public int hours;
        public int minutes;
    }

    public class SeasonFinalDataResponse : BaseResponse
    {
        /// <summary>
        /// One item per season, each carrying both the player finalists and the team finalists.
        /// </summary>
        public SeasonFinalData[] data;

        public class SeasonFinalData
        {
            public int seasonId;
            public SeasonPlayersFinalistsData[] players;
            public SeasonTeamsFinalistsData[] teams;
        }
    }

    public class SeasonTeamsFinalistsData
    {
        public int position;
        public int ranking;
        public int teamId;

        public SeasonTeamsFinalistsData()
        {
        }

        public SeasonTeamsFinalistsData(int position, int ranking, int teamId)
        {
            this.position = position;
            this.ranking = ranking;
            this.teamId = teamId;
        }
    }

    public class SeasonPlayersFinalistsData
    {
        public int position;
        public int countryId;
        public string playerName;
        public int ranking;
    }

    public class AllSeasonsInfoResponse : BaseResponse
    {
        public SeasonInfo[] data;

        public class SeasonInfo
        {
            public int seasonId;
            public string name;
            public string start;
            public string end;
        }
    }

    public class TeamRankingResponse : BaseResponse
    {
        /// <summary>
        /// The items use the request-side TeamRanking class, the same type
        /// SQLiteManager.UpdateTeamRankings takes, so each item can be passed to it directly.
        /// </summary>
        public TeamRanking[] data;
    }

    public class CountryRankingResponse : BaseResponse
    {
        public PlayerRanking[] data;

        /// <summary>
        /// There are no id fields, so a player is known here by name alone.
        /// </summary>
        public class PlayerRanking
        {
            public string name;
            public int ranking;
            public int position;
        }
    }

    public class WorldRankingsResponse : BaseResponse
    {
        public CountryRanking[] data;

        public class CountryRanking
        {
            /// <summary>
            /// Unlike the players in CountryRankingResponse, each item carries a countryId; apart
            /// from Id, the fields match the WorldRankings class.
            /// </summary>
            public int countryId;
            public int position;
            public string name;
            public int ranking;
        }
    }

    public class SetRankingResponse : BaseResponse
    {
        public int playerRanking;
        public int teamRanking;
    }
}
