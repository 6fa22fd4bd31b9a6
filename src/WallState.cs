/*
 * Wall-role state that keeps only the player's animator and turns two calls into triggers:
 * UpdateAnimation fires the wall sequence and OnCollision fires a reaction. SoccerPlayer creates
 * and initializes a new one each time a wall player is enabled.
 */
using UnityEngine;

public class WallState : ISoccerPlayerState
{
    private Animator _animator;

    private string _wallStateTrigger = "WallStateMachine";
    private string _spatInFaceTrigger = "WallStateSpatInFace";

    #region ISoccerPlayerState

    /// <summary>
    /// Caches the animator that the wall sequence and the reaction use.
    /// </summary>
    public void InitializeState(GameObject gameObject)
    {
        CacheComponents(gameObject);
    }

    public void DisableState()
    {
    }

    public void UpdateAnimation()
    {
        // InitializeState must have cached the animator first, or this call fails on a null
        // reference.
        RunAnimationSequence();
    }

    public void UpdatePosition()
    {
    }

    public void OnCollision()
    {
        // SoccerPlayer's collision handler calls this only when that player has _hasCollider set.
        RunOnCollisionAnimation();
    }
    #endregion

    #region UserInterfaceMethods

    private void RunAnimationSequence()
    {
        _animator.SetTrigger(_wallStateTrigger);
    }

    private void RunOnCollisionAnimation()
    {
        _animator.SetTrigger(_spatInFaceTrigger);
    }

    #endregion

    #region PrivateMethods

    private void CacheComponents(GameObject gameObject)
    {
        _animator = gameObject.GetComponent<Animator>();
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
