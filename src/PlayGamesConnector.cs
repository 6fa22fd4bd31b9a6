using UnityEngine;

/// <summary>
/// Signs the player in to the platform's game services (achievements, leaderboard) through the
/// engine's Social API.
/// </summary>
public class PlayGamesConnector : MonoBehaviour
{
    public void Initialize()
    {
        Social.localUser.Authenticate(success =>
            Debug.Log($"[{GetType().Name}][Initialize]signed in: {success}"));
    }
}
