/*
 * Moving-role state created by SoccerPlayer. InitializeState caches the components, subscribes
 * RunToward to Shoot.EventShoot, turns the player to face the ball and fires the move trigger, in
 * that order, because the later steps use the cached transform and animator. UpdatePosition turns
 * the player to the ball again and fires the reset trigger, and DisableState removes the shot
 * subscription.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MoveState : ISoccerPlayerState
{
    private Transform _transform;
    private GameObject _gameObject;
    private Animator _animator;

    private float _moveAnimationDelay;

    private const string MoveStateTrigger = "MoveStateMachine";
    private const string MoveStateResetTrigger = "MoveStateReset";
    private const string MoveAnimationTypeName = "MoveStateAnimationType";

    /// <summary>
    /// RunToward picks one of these values, while SoccerPlayerInFieldStateMachine writes the same
    /// animator integer with only 0 or 1.
    /// </summary>
    private static readonly int[] MoveAnimationTypes = { 0, 1, 2 };
    #region ISoccerPlayerState

    public void InitializeState(GameObject gameObject)
    {
        CacheComponents(gameObject);
        SignForEvents();
        ResetPosition();
        UpdateAnimation();
    }

    public void DisableState()
    {
        UnSignForEvents();
    }

    public void UpdateAnimation()
    {
        PlayAnimation();
    }

    public void UpdatePosition()
    {
        ResetPosition();
        ResetAnimation();
    }

    public void OnCollision()
    {

    }
    #endregion

    #region EventsInteraction

    private void SignForEvents()
    {
        Shoot.EventShoot += RunToward;
    }

    private void UnSignForEvents()
    {
        Shoot.EventShoot -= RunToward;
    }
    #endregion

    #region PrivateMethods

    private void CacheComponents(GameObject gameObject)
    {
        _gameObject = gameObject;
        _transform = gameObject.transform;
        _animator = gameObject.GetComponent<Animator>();
        Debug.Log("CachingComponents...");
    }

    #endregion

    #region HandlerMethods

    private void ResetPosition()
    {
        _transform.LookAt(Ball.BallTransform);
    }

    private void ResetAnimation()
    {
        _animator.SetTrigger(MoveStateResetTrigger);
    }


    private void SetKickerActiveState(bool activeState)
    {
    }

    /// <summary>
    /// Does nothing while the game object is inactive; otherwise it defers the action through
    /// RunAfter.
    /// </summary>
    private void DoAction (Action action)
    {
        if (!_gameObject.activeSelf) return;

        RunAfter.runAfter(_gameObject, action, _moveAnimationDelay);
    }

    #endregion

    #region UserInterfaceMethods

    private void RunBackward()
    {
    }

    private void RunToward()
    {
        // The int overload of Random.Range excludes the upper bound, so with three entries the
        // index 0, 1 or 2 is drawn with equal chance.
        _animator.SetInteger(MoveAnimationTypeName, MoveAnimationTypes[Random.Range(0, MoveAnimationTypes.Length)]);
    }

    private void PlayAnimation()
    {
        _animator.SetTrigger(MoveStateTrigger);
    }

    #endregion
}
