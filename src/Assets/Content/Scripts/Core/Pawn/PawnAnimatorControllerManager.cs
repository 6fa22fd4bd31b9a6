/*
 * Drives a pawn's Animator for wall-defender states and for posing, choosing which variant clip to
 * play through shared UniqueRandomAnimationStack instances. Initialize must run before SetAction
 * or SetPosingAction, because it looks up the Animator and builds the stacks. Each action sets a
 * trigger and, for states with variants, an integer index that picks one of several clips. Because
 * the stacks are static, every instance draws from the same stacks.
 */
using Assets.Content.Scripts.Core.Pawn.Utils;
using UnityEngine;

namespace Assets.Content.Scripts.Core.Pawn
{
    [RequireComponent(typeof(Animator))]
    public class PawnAnimatorControllerManager : MonoBehaviour
    {
        [SerializeField] private PawnRole _pawnRole;

        private Animator _animator;

        /// <summary>
        /// Shared by all instances, so two wall defenders reacting at once get different clip
        /// indexes from one shuffled pool. Each call to Initialize replaces all four stacks, and
        /// any half-used cycle starts over.
        /// </summary>
        private static UniqueRandomAnimationStack _inWallBallReactionAnimationStack;
        private static UniqueRandomAnimationStack _posingHappyAnimationStack;
        private static UniqueRandomAnimationStack _posingWarmUpAnimationStack;
        private static UniqueRandomAnimationStack _inWallReadyAnimationStack;

        public void Initialize()
        {
            _animator = gameObject.GetComponent<Animator>();

            // The counts passed here must match the number of variant clips the Animator expects
            // for each index parameter. Happy posing picks from 0-4 and the other three pick from
            // 0-2.
            _inWallBallReactionAnimationStack = new UniqueRandomAnimationStack(3);
            _posingHappyAnimationStack = new UniqueRandomAnimationStack(5);
            _posingWarmUpAnimationStack = new UniqueRandomAnimationStack(3);
            _inWallReadyAnimationStack = new UniqueRandomAnimationStack(3);
        }


        /// <summary>
        /// Only the WallDefender role sets any animator parameters here.
        /// </summary>
        public void SetAction(PawnStatus pawnStatus, PawnFinalStatus pawnFinalStatus)
        {
            switch (_pawnRole)
            {
                case PawnRole.Forward:
                    break;
                case PawnRole.Goalkeeper:
                    break;
                case PawnRole.WallDefender:
                    SetWallDefenderAction(pawnStatus, pawnFinalStatus);
                    break;
            }
        }

        /// <summary>
        /// Sad sets only its trigger and has no variant index.
        /// </summary>
        public void SetPosingAction(PawnPosingType posingType)
        {
            switch (posingType)
            {
                case PawnPosingType.Happy:
                    _animator.SetTrigger("isHappy");
                    _animator.SetInteger("happyIndex", _posingHappyAnimationStack.GetAnimationIndex());
                    break;
                case PawnPosingType.Sad:
                    _animator.SetTrigger("isSad");
                    break;
                case PawnPosingType.WarmUp:
                    _animator.SetTrigger("isWarmUp");
                    _animator.SetInteger("warmUpIndex", _posingWarmUpAnimationStack.GetAnimationIndex());
                    break;
            }
        }

        private void SetWallDefenderAction(PawnStatus pawnStatus, PawnFinalStatus pawnFinalStatus)
        {
            switch (pawnStatus)
            {
                case PawnStatus.Ready:
                    _animator.SetTrigger("isReady");
                    _animator.SetInteger("readyIndex", _inWallReadyAnimationStack.GetAnimationIndex());
                    break;
                case PawnStatus.BallReaction:
                    _animator.SetTrigger("isBallReaction");
                    _animator.SetInteger("ballReactionIndex", _inWallBallReactionAnimationStack.GetAnimationIndex());
                    break;
                // The final-reaction branch sets no animator parameters for either result.
                case PawnStatus.FinalReaction:
                    switch (pawnFinalStatus)
                    {
                        case PawnFinalStatus.Win:
                            break;
                        case PawnFinalStatus.Lose:
                            break;
                    }
                    break;
            }
        }


    }
}
