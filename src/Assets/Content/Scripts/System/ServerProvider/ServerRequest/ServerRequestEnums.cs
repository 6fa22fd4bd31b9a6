namespace Assets.Content.Scripts.System.ServerProvider.ServerRequest
{
    /// <summary>
    /// The server call a request makes; sent by name.
    /// </summary>
    public enum CallType
    {
        Version,
        GetDictionaries,
        Hash,
        Registration,
        Authorization,
        GetSeasonEndTime,
        GetSeasonFinalData,
        GetAllSeasonInfo,
        GetTeamRankings,
        GetCountryRankings,
        GetWorldRankings,
        AddId,
        ChangeCountry,
        SetRankings
    }

    /// <summary>
    /// Which content hash a Hash call asks for.
    /// </summary>
    public enum HeshType
    {
        All,
        Art,
        Sound,
        Configs
    }

    /// <summary>
    /// The kind of id a player logs in with.
    /// </summary>
    public enum AuthorizationType
    {
        Facebook,
        Mobile,
        Login
    }
}
