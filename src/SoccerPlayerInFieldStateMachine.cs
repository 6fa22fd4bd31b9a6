/*
 * Animator behaviour that picks a new random move-idle variant whenever the sub-state machine is
 * entered and whenever any of its states exits, and writes it to the animator's
 * MoveStateAnimationType integer.
 */
using UnityEngine;

public class SoccerPlayerInFieldStateMachine : StateMachineBehaviour
{
    private int _moveIdleAnimationTypeValue;
    private string _moveIdleAnimationTypeName = "MoveStateAnimationType";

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
        animator.SetInteger(_moveIdleAnimationTypeName, _moveIdleAnimationTypeValue);
        Debug.Log("UpdatingAnimation to " + _moveIdleAnimationTypeValue);

    }

    private void UpdateAnimationTypeValue()
    {
        // The int overload of Random.Range excludes 2, so only 0 or 1 is chosen here, although
        // MoveState may write 2.
        _moveIdleAnimationTypeValue = Random.Range(0, 2); 
    }

    #endregion

}
