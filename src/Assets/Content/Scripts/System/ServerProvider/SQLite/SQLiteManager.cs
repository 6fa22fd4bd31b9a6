/*
 * Stores the game's offline data in one SQLite file under persistentDataPath through sqlite-net,
 * with one table per class in TABLES. Each public call opens its own connection through Open and
 * disposes it when done, so no connection stays open between calls. The first Open of an instance,
 * or any Open that finds no file, runs CreateTables. CreateTables adds any missing tables and
 * seeds the single-row tables with defaults, and readers such as GetPlayerIdentity rely on those
 * rows. Only a brand-new file gets SCHEMA_VERSION stamped into it, and IsCurrentDataBase compares
 * against that stamp later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using UnityEngine;

namespace Assets.Content.Scripts.System.ServerProvider.SQLite
{
    /// <summary>
    /// The offline cache: one SQLite table per table class in a database file under
    /// persistentDataPath. Each call opens the file, creating it (tables and default rows) when it is
    /// absent, so a destroyed database is rebuilt on the next call.
    /// </summary>
    public class SQLiteManager
    {
        /// <summary>
        /// Schema version stored in the file (user_version); a file with another one is stale.
        /// </summary>
        private const int SCHEMA_VERSION = 1;

        /// <summary>
        /// CreateTables builds a table for each type listed here. A table class that is not listed,
        /// such as WorldRankings, gets no table, so any new table class must be added here before
        /// GetTableValue or the setters can use it.
        /// </summary>
        private static readonly Type[] TABLES =
        {
            typeof(DataInfo), typeof(PlayerInfo), typeof(PlayerStatistic), typeof(CountrysList), typeof(ContinentsList),
            typeof(Continents), typeof(TeamsRankings), typeof(Languages), typeof(LocalizationKey), typeof(Tournaments),
            typeof(TournamentsList), typeof(AllHashData), typeof(LastEntrySeason), typeof(RequestPool), typeof(RankingsPool),
            typeof(SeasonEndTime), typeof(SeasonTeamsFinalists), typeof(AllSeasonsInfo), typeof(CountryRankings)
        };

        /// <summary>
        /// Path whose tables were checked by this instance.
        /// </summary>
        private string _preparedPath;

        /// <summary>
        /// Open combines this name with persistentDataPath. FileManager.DestroyDataBase deletes a
        /// file by name from the same folder, so given this name it removes the database, and the
        /// next Open rebuilds it with default rows.
        /// </summary>
        public string DataBaseName => "GameData.db";

        public List<T> GetTableValue<T>() where T : new()
        {
            using (var db = Open())
            {
                // The rows are read into a list while the connection is still open. An empty table
                // gives an empty list.
                return db.Table<T>().ToList();
            }
        }

        public bool IsCurrentDataBase()
        {
            using (var db = Open())
            {
                // CreateTables sets user_version only when it creates the file, so a file whose
                // version was never set reads 0. With SCHEMA_VERSION 1, such a file fails this
                // check.
                return db.ExecuteScalar<int>("PRAGMA user_version") == SCHEMA_VERSION;
            }
        }

        public PlayerInfo GetPlayerIdentity()
        {
            // Index 0 exists while the table has a row. CreateTables seeds the Id -1 row into an
            // empty table, and Replace swaps rows one for one inside a transaction.
            return GetTableValue<PlayerInfo>()[0];
        }

        public void SetPlayerInfo(PlayerInfo playerInfo)
        {
            Replace(playerInfo);
        }

        public void SetDataInfo(DataInfo dataInfo)
        {
            Replace(dataInfo);
        }

        public void SetSeasonEndTime(SeasonEndTime seasonEndTime)
        {
            Replace(seasonEndTime);
        }

        public void SetDictionary(CountrysList[] countrysList, ContinentsList[] continentsList, Continents[] continents, TeamsRankings[] teamsList, Languages[] languages, LocalizationKey[] localizationKeys, Tournaments[] tournaments, TournamentsList[] tournamentsList)
        {
            using (var db = Open())
            {
                // All eight replacements run in one transaction, so an exception in any of them
                // rolls every table back. The dictionaries are never left part old and part new.
                db.RunInTransaction(() =>
                {
                    ReplaceAll(db, countrysList);
                    ReplaceAll(db, continentsList);
                    ReplaceAll(db, continents);
                    ReplaceAll(db, teamsList);
                    ReplaceAll(db, languages);
                    ReplaceAll(db, localizationKeys);
                    ReplaceAll(db, tournaments);
                    ReplaceAll(db, tournamentsList);
                });
            }
        }

        public void UpdateLastEntrySeason(int seasonId)
        {
            // There is no WHERE clause, so every row is updated. That is the single row
            // CreateTables seeds.
            Execute("UPDATE LastEntrySeason SET SeasonId = ?", seasonId);
        }

        public void UpdateTeamRankings(ServerRequest.TeamRanking teamRanking)
        {
            // The row is found by the team id, not the row Id, and its ranking is overwritten with
            // the given value. A teamId that matches no row changes nothing.
            Execute("UPDATE TeamsRankings SET Ranking = ? WHERE TeamId = ?", teamRanking.ranking, teamRanking.teamId);
        }

        /// <summary>
        /// Clears the table of T.
        /// </summary>
        public void DestroyOldData<T>(TableName tableName)
        {
            using (var db = Open())
            {
                // Deletes every row of T. The list tables get no seeded row, so they stay empty
                // until new rows are inserted.
                db.DeleteAll<T>();
            }
        }

        public void SetSeasonTeamsFinalists(SeasonTeamsFinalists item)
        {
            Insert(item);
        }

        public void SetAllSeasonsInfo(AllSeasonsInfo item)
        {
            Insert(item);
        }

        public void SetRequestPool(ServerProviderCurrentReques request)
        {
            Insert(new RequestPool { Name = request });
        }

        /// <summary>
        /// Adds a played match after the last one, replacing the empty (Id -1) row.
        /// </summary>
        public void SetPlayerStatistic(PlayerStatistic data)
        {
            using (var db = Open())
            {
                // The placeholder must go first. If it stayed, MAX would return -1 and the first
                // real match would get Id 0.
                db.Execute("DELETE FROM PlayerStatistic WHERE Id = -1");
                // Example: after the -1 row is deleted from a table holding only that row, MAX is
                // NULL, IFNULL turns it into 0, and the match gets Id 1. With rows 1 and 2 stored,
                // it gets 3. The table is no longer empty, so AddDefaultRow does not bring the
                // placeholder back.
                data.Id = db.ExecuteScalar<int>("SELECT IFNULL(MAX(Id), 0) FROM PlayerStatistic") + 1;
                db.Insert(data);
            }
        }

        private void Insert(object item)
        {
            using (var db = Open())
            {
                db.Insert(item);
            }
        }

        /// <summary>
        /// One-row tables: the row is replaced.
        /// </summary>
        private void Replace<T>(T item)
        {
            using (var db = Open())
            {
                // The delete and the insert share a transaction, so a failed insert brings the old
                // row back instead of leaving the table empty.
                db.RunInTransaction(() =>
                {
                    db.DeleteAll<T>();
                    db.Insert(item);
                });
            }
        }

        private static void ReplaceAll<T>(SQLiteConnection db, T[] items)
        {
            db.DeleteAll<T>();
            // Passing false skips sqlite-net's own transaction, because the RunInTransaction in
            // SetDictionary already covers the delete and the inserts.
            db.InsertAll(items, false);
        }

        private void Execute(string query, params object[] args)
        {
            using (var db = Open())
            {
                db.Execute(query, args);
            }
        }

        private SQLiteConnection Open()
        {
            var path = Path.Combine(Application.persistentDataPath, DataBaseName);
            // This check must run before the connection is made, because opening the path with
            // sqlite-net's default flags creates the file, which would then always look existing.
            var isNew = !File.Exists(path);
            var db = new SQLiteConnection(path);
            // An existing file is still prepared once per instance, so tables added to TABLES
            // since the file was written get created. Later calls on the same path skip this work.
            if (isNew || _preparedPath != path)
            {
                CreateTables(db, isNew);
                _preparedPath = path;
            }
            return db;
        }

        /// <summary>
        /// Creates missing tables with their default rows; a new file gets the current schema version.
        /// </summary>
        private static void CreateTables(SQLiteConnection db, bool isNew)
        {
            foreach (var table in TABLES)
            {
                // sqlite-net creates a table only when it is missing, so rows already stored
                // survive.
                db.CreateTable(table);
            }
            // Each default row is inserted only into an empty table, so preparing again never
            // duplicates it. The -1 ids in PlayerInfo and PlayerStatistic stand for an
            // unregistered player and a player with no matches.
            AddDefaultRow(db, new DataInfo(0, string.Empty, string.Empty));
            AddDefaultRow(db, new PlayerInfo(-1, null, 0, 0, string.Empty));
            AddDefaultRow(db, new PlayerStatistic { Id = -1 });
            AddDefaultRow(db, new AllHashData { Art = string.Empty, Sound = string.Empty, Configs = string.Empty });
            AddDefaultRow(db, new LastEntrySeason());
            if (isNew)
            {
                // The version is concatenated into the statement because it is a compile-time
                // constant. Only new files are stamped; an existing file keeps the version it had.
                db.Execute("PRAGMA user_version = " + SCHEMA_VERSION);
            }
        }

        private static void AddDefaultRow<T>(SQLiteConnection db, T row) where T : new()
        {
            if (db.Table<T>().Count() == 0)
            {
                db.Insert(row);
            }
        }
    }
}
