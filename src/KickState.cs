/*
 * Kicking-role state created by SoccerPlayer. InitializeState caches the player's game object,
 * transform and animator and then runs the subscription hook, and DisableState runs the matching
 * unsubscribe hook. The animation, position and collision callbacks are empty.
 */
using UnityEngine;

public class KickState : ISoccerPlayerState
{
    private Transform _transform;
    private GameObject _gameObject;
    private Animator _animator;

    private const string KickStateTrigger = "KickStateMachine";

    private float _xBallPositionFactor = -1.1f;
    private float _zBallPositionFactor = -4.432f;
    private float _kickAnimationDelay = 1.75f;

    #region ISoccerPlayerState

    public void InitializeState(GameObject gameObject)
    {
        CacheComponents(gameObject);
        SignForEvents();
    }

    public void DisableState()
    {
        UnSignForEvents();
    }

    public void UpdateAnimation()
    {
    }

    public void UpdatePosition()
    {

    }

    public void OnCollision()
    {

    }
    #endregion

    #region PrivateMethods

    /// <summary>
    /// GetComponent returns null when the object has no Animator, which leaves _animator null.
    /// </summary>
    private void CacheComponents(GameObject gameObject)
    {
        _gameObject = gameObject;
        _transform = gameObject.transform;
        _animator = gameObject.GetComponent<Animator>();
        Debug.Log("CachingComponents...");
    }

    #endregion

  

    #region EventsInteraction

    private void SignForEvents()
    {
    }

    private void UnSignForEvents()
    {
    }
    #endregion
}
