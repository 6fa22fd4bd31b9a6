using System;

/// <summary>
/// A team's identity and its standing in the current competition. The identity fields are filled
/// from the team "prefabs" in Resources/ActiveTeams; the standing is reset per competition.
/// </summary>
[Serializable]
public class TeamModel : IComparable<TeamModel>
{
    public string Name;
    public string ShortName;
    public TeamInstance TeamType;
    public int Level;

    public int Points;
    public int Matches;
    public int Won;
    public int Lose;
    public int Draw;

    public int? Group { get; set; }

    /// <summary>
    /// More points first, then more wins, so index 0 of a sorted table is the leader.
    /// </summary>
    public int CompareTo(TeamModel other)
    {
        var result = other.Points.CompareTo(Points);
        return result != 0 ? result : other.Won.CompareTo(Won);
    }
}
