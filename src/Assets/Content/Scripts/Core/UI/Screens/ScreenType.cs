namespace Assets.Content.Scripts.Core.UI.Screens
{
    /// <summary>
    /// The screens UIController can show; each ScreenIdentifier links one to its root object.
    /// </summary>
    public enum ScreenType
    {
        Empty,
        Start,
        LoginScreen,
        LoadingScreen,
        CriticalUpdateScreen,
        QuickLoadingScreen,
        SeasonCompletedScreen,
        NoInternetScreen,
        RatingScreen,
        Options,
        CountrySelectionScreen,
        NewGameWarningScreen,
        HallOfFameScreen,
        TeamSelection,
        CupSelection,
        GroupStage,
        PlayOff,
        NextMatch,
        Victory,
        Defeat,
        SecondPlace,
        LeageTable,
        Store,
        MatchBall,
        NeedUpdate,
        RestartMatch
    }
}
