using UnityEngine;

/// <summary>
/// A soccer player's behaviour for its role; SoccerPlayer builds one and forwards its lifecycle.
/// </summary>
public interface ISoccerPlayerState
{
    void InitializeState(GameObject gameObject);
    void DisableState();
    void OnCollision();
}
