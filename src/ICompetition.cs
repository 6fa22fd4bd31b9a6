/// <summary>
/// What the game flow and the match use of the current cup, league or friendly match.
/// </summary>
public interface ICompetition
{
    TeamModel UserTeamModel { get; }
    Match<TeamModel> CurrentUserMatch { get; }
    CompetitionFeatures Features { get; }
    CompetitionStatistics Statistics { get; }

    void Activate();
    void Deactivate();
    void UpdateCompetitionStatistics(UncommonMatchStatistics uncommonMatchStatistics);
    void SaveCompetitionFeatures();
    void SetCompetitionResult(TournamentResult tournamentResult);

    /// <summary>
    /// Stores the user's match result from the home side; the competition applies it when it
    /// continues.
    /// </summary>
    void SaveCurrentMatchResult(MatchResult matchResult, int homeScore, int guestScore);
    void DeleteCompetition();
}
