/*
 * Defines the row classes that sqlite-net maps onto SQLiteManager's tables. Each class becomes a
 * table named after the class, and each public property becomes a column named after the property.
 * Every class except WorldRankings is listed in SQLiteManager.TABLES. Every class also has a
 * parameterless constructor, declared or implicit, which GetTableValue's new() constraint requires
 * for building rows on read. SQLiteManager.CreateTables seeds a default row for DataInfo,
 * PlayerInfo, PlayerStatistic, AllHashData and LastEntrySeason.
 */
using SQLite;
using Assets.Content.Scripts.System.ServerProvider;

namespace Assets.Content.Scripts.System.ServerProvider.SQLite
{
    // The SQLite cache tables, one class per table. The first constructor argument is the row id;
    // lists replaced as a whole get their ids from the table (AutoIncrement).

    /// <summary>
    /// Versions of the stored dictionaries (one row; empty until the first download).
    /// </summary>
    public class DataInfo
    {
        /// <summary>
        /// AutoIncrement lets the table choose the id on insert. The Id passed to the constructor,
        /// 0 in the seeded row, does not decide the stored value.
        /// </summary>
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        /// <summary>
        /// Both versions are empty strings in the seeded row. SQLiteManager.SetDataInfo replaces
        /// the whole row, never a single field.
        /// </summary>
        public string BaseVersion { get; set; }
        public string DataVersion { get; set; }

        public DataInfo()
        {
        }

        public DataInfo(int id, string baseVersion, string dataVersion)
        {
            Id = id;
            BaseVersion = baseVersion;
            DataVersion = dataVersion;
        }
    }

    /// <summary>
    /// The local player (one row; Id -1 until registered).
    /// </summary>
    public class PlayerInfo
    {
        /// <summary>
        /// There is no AutoIncrement, so the given Id is stored as it is. That is how the -1
        /// placeholder lasts until SetPlayerInfo replaces the row.
        /// </summary>
        [PrimaryKey] public int Id { get; set; }
        /// <summary>
        /// The seeded row stores null here, while the other seeded text fields get empty strings.
        /// </summary>
        public string LoginId { get; set; }
        public int CountryId { get; set; }
        public int Ranking { get; set; }
        /// <summary>
        /// Kept as text; the seeded row stores an empty string.
        /// </summary>
        public string LastEntrance { get; set; }

        public PlayerInfo()
        {
        }

        public PlayerInfo(int id, string loginId, int countryId, int ranking, string lastEntrance)
        {
            Id = id;
            LoginId = loginId;
            CountryId = countryId;
            Ranking = ranking;
            LastEntrance = lastEntrance;
        }
    }

    /// <summary>
    /// One played match (a single Id -1 row while there is none).
    /// </summary>
    public class PlayerStatistic
    {
        /// <summary>
        /// There is no AutoIncrement here either. SQLiteManager.SetPlayerStatistic assigns each id
        /// itself, as the largest stored id plus 1 once the -1 placeholder is gone.
        /// </summary>
        [PrimaryKey] public int Id { get; set; }
        public int SelfTeamId { get; set; }
        public int EnemyTeamId { get; set; }
        /// <summary>
        /// The placeholder row leaves the team ids and both goal counts at 0.
        /// </summary>
        public int SelfGoals { get; set; }
        public int EnemyGoals { get; set; }

        public PlayerStatistic()
        {
        }

        public PlayerStatistic(int id, int selfTeamId, int enemyTeamId, int selfGoals, int enemyGoals)
        {
            Id = id;
            SelfTeamId = selfTeamId;
            EnemyTeamId = enemyTeamId;
            SelfGoals = selfGoals;
            EnemyGoals = enemyGoals;
        }
    }

    public class CountrysList
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int countryId { get; set; }

        public CountrysList()
        {
        }

        public CountrysList(int id, string name, string description, int countryId)
        {
            Id = id;
            this.name = name;
            this.description = description;
            this.countryId = countryId;
        }
    }

    public class ContinentsList
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int ContinentId { get; set; }

        public ContinentsList()
        {
        }

        public ContinentsList(int id, string name, string description, int continentId)
        {
            Id = id;
            Name = name;
            Description = description;
            ContinentId = continentId;
        }
    }

    /// <summary>
    /// Links a country to its continent.
    /// </summary>
    public class Continents
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        /// <summary>
        /// Only Id is the key, so a country id or continent id may appear in many rows.
        /// </summary>
        public int CountryId { get; set; }
        public int ContinentId { get; set; }

        public Continents()
        {
        }

        public Continents(int id, int countryId, int continentId)
        {
            Id = id;
            CountryId = countryId;
            ContinentId = continentId;
        }
    }

    public class TeamsRankings
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// UpdateTeamRankings overwrites this with the value it is given rather than adding to it.
        /// </summary>
        public int Ranking { get; set; }
        /// <summary>
        /// The team id that SQLiteManager.UpdateTeamRankings matches on. Id is only the row's own
        /// key.
        /// </summary>
        public int TeamId { get; set; }
        public string ShortName { get; set; }
        public int Difficulty { get; set; }

        public TeamsRankings()
        {
        }

        public TeamsRankings(int id, string name, int ranking, int teamId, string shortName, int difficulty)
        {
            Id = id;
            Name = name;
            Ranking = ranking;
            TeamId = teamId;
            ShortName = shortName;
            Difficulty = difficulty;
        }
    }

    public class Languages
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        /// <summary>
        /// Kept apart from Id, which the table assigns on insert, so a replaced list can get new
        /// row ids while this value stays as given.
        /// </summary>
        public int LanguagesId { get; set; }
        public string Name { get; set; }

        public Languages()
        {
        }

        public Languages(int id, int languagesId, string name)
        {
            Id = id;
            LanguagesId = languagesId;
            Name = name;
        }
    }

    public class LocalizationKey
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public int KeyId { get; set; }
        public string Key { get; set; }

        public LocalizationKey()
        {
        }

        public LocalizationKey(int id, int keyId, string key)
        {
            Id = id;
            KeyId = keyId;
            Key = key;
        }
    }

    public class Tournaments
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public int TournamentsId { get; set; }
        public string Name { get; set; }

        public Tournaments()
        {
        }

        public Tournaments(int id, int tournamentsId, string name)
        {
            Id = id;
            TournamentsId = tournamentsId;
            Name = name;
        }
    }

    /// <summary>
    /// Links a team to a tournament it plays in.
    /// </summary>
    public class TournamentsList
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        /// <summary>
        /// Each row is one team–tournament pair, so a team playing in two tournaments has two rows.
        /// </summary>
        public int TournamentsId { get; set; }
        public int TeamId { get; set; }

        public TournamentsList()
        {
        }

        public TournamentsList(int id, int tournamentsId, int teamId)
        {
            Id = id;
            TournamentsId = tournamentsId;
            TeamId = teamId;
        }
    }

    /// <summary>
    /// Content hashes last downloaded (one row; empty until then).
    /// </summary>
    public class AllHashData
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public string Art { get; set; }
        public string Sound { get; set; }
        public string Configs { get; set; }
    }

    /// <summary>
    /// The season of the last start (one row; 0 before the first).
    /// </summary>
    public class LastEntrySeason
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        /// <summary>
        /// Written by SQLiteManager.UpdateLastEntrySeason, whose UPDATE has no WHERE and so sets
        /// the value on the seeded row.
        /// </summary>
        public int SeasonId { get; set; }
    }

    /// <summary>
    /// A request that could not reach the server.
    /// </summary>
    public class RequestPool
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        /// <summary>
        /// Holds a ServerProviderCurrentReques member, stored by SQLiteManager.SetRequestPool.
        /// </summary>
        public ServerProviderCurrentReques Name { get; set; }
    }

    /// <summary>
    /// Team points waiting to be sent.
    /// </summary>
    public class RankingsPool
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        /// <summary>
        /// RankingsPool is named in TableName, so DestroyOldData can clear the pool before new data
        /// is stored.
        /// </summary>
        public int TeamId { get; set; }
        public int Ranking { get; set; }
    }

    public class SeasonEndTime
    {
        /// <summary>
        /// SetSeasonEndTime replaces the whole table with one row, so only the most recently stored
        /// end time is kept.
        /// </summary>
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public int SeasonId { get; set; }
        public int Days { get; set; }
        public int Hours { get; set; }
        public int Minutes { get; set; }

        public SeasonEndTime()
        {
        }

        public SeasonEndTime(int id, int seasonId, int days, int hours, int minutes)
        {
            Id = id;
            SeasonId = seasonId;
            Days = days;
            Hours = hours;
            Minutes = minutes;
        }
    }

    public class SeasonTeamsFinalists
    {
        /// <summary>
        /// Rows are appended by SetSeasonTeamsFinalists. Several seasons can share the table, told
        /// apart by SeasonId.
        /// </summary>
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public int SeasonId { get; set; }
        public int TeamId { get; set; }
        public int Position { get; set; }
        public int Ranking { get; set; }

        public SeasonTeamsFinalists()
        {
        }

        public SeasonTeamsFinalists(int id, int seasonId, int teamId, int position, int ranking)
        {
            Id = id;
            SeasonId = seasonId;
            TeamId = teamId;
            Position = position;
            Ranking = ranking;
        }
    }

    public class AllSeasonsInfo
    {
        /// <summary>
        /// Rows are appended by SetAllSeasonsInfo. The table is named in TableName, so it can be
        /// cleared before a new list is stored.
        /// </summary>
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public int SeasonId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Start and End are stored as the text they are given, with no date type.
        /// </summary>
        public string Start { get; set; }
        public string End { get; set; }

        public AllSeasonsInfo()
        {
        }

        public AllSeasonsInfo(int id, int seasonId, string name, string start, string end)
        {
            Id = id;
            SeasonId = seasonId;
            Name = name;
            Start = start;
            End = end;
        }
    }

    /// <summary>
    /// A player of the player's country in the country rankings.
    /// </summary>
    public class CountryRankings
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        /// <summary>
        /// Players are stored by name only, with no country or team id column.
        /// </summary>
        public string Name { get; set; }
        public int Ranking { get; set; }
        public int Position { get; set; }

        public CountryRankings()
        {
        }

        public CountryRankings(int id, string name, int ranking, int position)
        {
            Id = id;
            Name = name;
            Ranking = ranking;
            Position = position;
        }
    }

    /// <summary>
    /// A country in the world rankings (its players' points summed); kept in a JSON file.
    /// </summary>
    public class WorldRankings
    {
        /// <summary>
        /// There is no PrimaryKey attribute and no entry in SQLiteManager.TABLES, so this class
        /// never gets a table. The Id is just a field of the JSON.
        /// </summary>
        public int Id { get; set; }
        public int CountryId { get; set; }
        public int Position { get; set; }
        public string Name { get; set; }
        public int Ranking { get; set; }

        public WorldRankings()
        {
        }

        public WorldRankings(int id, int countryId, int position, string name, int ranking)
        {
            Id = id;
            CountryId = countryId;
            Position = position;
            Name = name;
            Ranking = ranking;
        }
    }
}
