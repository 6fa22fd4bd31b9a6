namespace Assets.Content.Scripts.System.ServerProvider.SQLite
{
    /// <summary>
    /// Tables that are cleared before new server data is stored; each member is the table's name.
    /// </summary>
    public enum TableName
    {
        SeasonTeamsFinalists,
        AllSeasonsInfo,
        CountryRankings,
        RankingsPool
    }
}
