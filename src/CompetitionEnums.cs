/// <summary>
/// A match result seen from the home side. Match casts team levels 0..2 to results, so None
/// stays outside that range.
/// </summary>
public enum MatchResult
{
    None = -1,
    Won,
    Lose,
    Draw
}

/// <summary>
/// Every tournament, from the smallest cup to the largest. Cups above ChampionsCup have a
/// fourth play-off stage.
/// </summary>
public enum Tournament
{
    Beginner,
    Amateur,
    Advanced,
    Professional,
    Master,
    Elite,
    ChampionsCup,
    WorldCup
}

public enum TournamentResult
{
    None,
    Gold,
    Silver
}

public enum GameMode
{
    Friendly,
    Cup,
    Leage
}

/// <summary>
/// Indexes FriendlyMatchParameters, from the weakest AI to the strongest.
/// </summary>
public enum FriendlyMatchDifficulty
{
    Easy,
    Medium,
    Hard
}
