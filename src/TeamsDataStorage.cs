using System.Linq;
using UnityEngine;

/// <summary>
/// The team "prefabs" in Resources/ActiveTeams.
/// </summary>
public static class TeamsDataStorage
{
    private const string TeamsPath = "ActiveTeams/";

    public static Team[] GetAllTeams()
    {
        return Resources.LoadAll<Team>(TeamsPath);
    }

    /// <summary>
    /// Names missing from ActiveTeams (empty entries of a split list, say) are dropped.
    /// </summary>
    public static TeamModel[] GetRequiredTeamModels(string[] teamNames)
    {
        return GetAllTeams().Where(v => teamNames.Contains(v.Model.Name)).Select(v => v.Model).ToArray();
    }
}
