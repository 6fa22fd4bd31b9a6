/// <summary>
/// Forwards a team's kit to the wall and goalkeeper singletons, and both teams' flags to the
/// stadium, each through its shared instance.
/// </summary>
public static class InMatchVisuals
{
    public static void SetWallTextures(TeamInstance country)
    {
        Wall.Share.SetWallUniform(country);
    }

    public static void SetGoalkeeperTextures(TeamInstance country)
    {
        GoalKeeper.Share.SetUniform(country);
    }

    public static void SetTeamFlagsTextures(TeamInstance homeTeam, TeamInstance guestTeam)
    {
        StadiumFlags.Instance.SetTeamFlags(homeTeam, guestTeam);
    }
}
