using UnityEngine;

/// <summary>
/// The stadium's flags of the two teams, textured from Resources/Flags by team name.
/// </summary>
public class StadiumFlags : MonoBehaviour
{
    public static StadiumFlags Instance;

    [SerializeField] private Renderer _homeTeamFlag;
    [SerializeField] private Renderer _guestTeamFlag;

    private void Awake()
    {
        Instance = this;
    }

    public void SetTeamFlags(TeamInstance homeTeam, TeamInstance guestTeam)
    {
        _homeTeamFlag.materials[0].mainTexture = Resources.Load<Texture>("Flags/" + homeTeam);
        _guestTeamFlag.materials[0].mainTexture = Resources.Load<Texture>("Flags/" + guestTeam);
    }
}
