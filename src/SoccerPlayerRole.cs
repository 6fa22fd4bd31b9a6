/// <summary>
/// Three roles a soccer player can take: kicking, moving or walling.
/// </summary>
public enum SoccerPlayerRole
{
    Kicking,
    Moving,
    Walling
}
