/// <summary>
/// Plain team data; the parameterless constructor marks id and ranking unset with -1, and the other
/// constructor stores its score argument in ranking.
/// </summary>
public class TeamInfo
{
    public int id;
    public string name;
    public int ranking;

    public TeamInfo()
    {
        id = -1;
        name = string.Empty;
        ranking = -1;
    }

    public TeamInfo(int id, string name, int score)
    {
        this.id = id;
        this.name = name;
        this.ranking = score;
    }
}
