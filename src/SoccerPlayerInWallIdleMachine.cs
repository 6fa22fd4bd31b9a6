/*
 * Animator behaviour that rolls a new wall-idle variant on entering the sub-state machine and on
 * every state exit, and stores it in the WallIdleAnimationType integer.
 */
using UnityEngine;

public class SoccerPlayerInWallIdleMachine : StateMachineBehaviour
{
    private int _wallIdleAnimationTypeValue;
    private string _wallIdleAnimationTypeName = "WallIdleAnimationType";

    #region StateMachineBehaviour

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UpdateAnimation(animator);
    }

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        UpdateAnimation(animator);
    }

    #endregion

    #region PrivateMethodsOfStateMachine

    private void UpdateAnimation(Animator animator)
    {
        UpdateAnimationTypeValue();
        animator.SetInteger(_wallIdleAnimationTypeName, _wallIdleAnimationTypeValue);
    }

    private void UpdateAnimationTypeValue()
    {
        // The upper bound is exclusive, so each roll chooses 0, 1 or 2 with equal chance.
        _wallIdleAnimationTypeValue = Random.Range(0, 3);
    }

    #endregion

}
