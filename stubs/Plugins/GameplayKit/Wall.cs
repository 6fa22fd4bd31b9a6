// Stands in for the outside gameplay kit's Wall: the defending team's wall, dressed in its kit.
using UnityEngine;

public class Wall : MonoBehaviour
{
    public static Wall Share;

    [SerializeField] private SoccerPlayer[] _players;

    private void Awake()
    {
        Share = this;
    }

    public void SetWallUniform(TeamInstance country)
    {
        foreach (var player in _players)
        {
            player.SetUniform(country);
        }
    }
}
