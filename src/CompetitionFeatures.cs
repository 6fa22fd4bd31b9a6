using System;

/// <summary>
/// What every competition shares: its tournament, reward, teams and the AI difficulty factors.
/// </summary>
[Serializable]
public class CompetitionFeatures
{
    public Tournament TournamentType;
    public int Reward;
    public string[] CompetitionTeams;
    public float HalfLevelMaximum;
    public float TeamDifficultyFactor;

    public CompetitionFeatures()
    {
    }

    public CompetitionFeatures(CompetitionFeatures competitionFeatures)
    {
        TournamentType = competitionFeatures.TournamentType;
        Reward = competitionFeatures.Reward;
        CompetitionTeams = competitionFeatures.CompetitionTeams;
        HalfLevelMaximum = competitionFeatures.HalfLevelMaximum;
        TeamDifficultyFactor = competitionFeatures.TeamDifficultyFactor;
    }
}

/// <summary>
/// The user's totals over the matches of one competition.
/// </summary>
[Serializable]
public class CompetitionStatistics
{
    public int Shots;
    public int Goals;
    public int Missed;
    public int Matches;
}
