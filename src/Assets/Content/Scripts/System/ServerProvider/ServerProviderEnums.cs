namespace Assets.Content.Scripts.System.ServerProvider
{
    public enum ServerProviderResponseStatus
    {
        Done,
        Error
    }

    /// <summary>
    /// Raised around a rankings refresh after start-up: Start when it begins, End when it is done.
    /// </summary>
    public enum ServerDataUpdateStatus
    {
        Start,
        End
    }

    /// <summary>
    /// The request in flight, so the offline and session handlers know where to resume.
    /// </summary>
    public enum ServerProviderCurrentReques
    {
        Default,
        CheckVersion,
        CheckFirstStart,
        LoadDataBase,
        LoadContent,
        LoadArtHash,
        LoadSoundHash,
        LoadConfigsHash,
        Registration,
        Authorization,
        GetPlayerInfo,
        GetPlayerStatistic,
        GetSeasonEndTime,
        GetSeasonFinalData,
        GetAllSeasonInfo,
        GetTeamRankings,
        GetCountryRankings,
        GetWorldRankings,
        AddNewId,
        ChangeCountry,
        SetRankings,
        SetPlayerStatistic
    }

    /// <summary>
    /// Download stage shown by the loading screen; the value indexes its step totals.
    /// </summary>
    public enum ServerProvideDownloadIndicator
    {
        DataBase,
        Configs,
        Arts,
        Sounds,
        CheckContent
    }
}
