/*
 * Sets up a soccer pawn when its scene object starts, based on the role chosen in the inspector.
 * Forwards and goalkeepers subscribe to EventsHolder and MatchLogic events, and OnDestroy removes
 * the same handlers so these long-lived events stop calling into a destroyed pawn. A forward moves
 * next to the ball when a shot begins and triggers its kick animation after a delay. The user and
 * AI kicks use separate delays. Wall defenders start their wall animation at once, and any
 * collision plays the hit animation.
 */
using Assets.Content.Scripts.System;
using UnityEngine;

namespace Assets.Content.Scripts.Core.Pawn
{
    public class PawnController : MonoBehaviour
    {
        [SerializeField] private PawnRole _soccerPlayerType;
        [SerializeField] private Animator _animator;
        [SerializeField] private Renderer _renderer;

        private Transform _transform;

        private const string KickStateTrigger = "KickStateMachine";
        private const string WallStateTrigger = "WallStateMachine";
        private const string SpatInFaceTrigger = "WallStateSpatInFace";

        /// <summary>
        /// Seconds between the shot event and the kick animation for AI turns. The user delay on
        /// the next line is shorter by default.
        /// </summary>
        [SerializeField] private float _aiKickAnimationDelay = 1.75f;
        [SerializeField] private float _userKickAnimationDelay = 1.00f;

        /// <summary>
        /// Offsets added to the ball's x and z to place the kicker behind the ball. See
        /// SetShootPosition for a worked example.
        /// </summary>
        [SerializeField] private float XShootPositionFactor = -1.1f;
        [SerializeField] private float ZShootPositionFactor = -4.432f;



        /// <summary>
        /// Swaps the main texture on the first material only, using the player uniform that
        /// ContentProvider loads for the team.
        /// </summary>
        public void SetUniform(TeamInstance country)
        {
            _renderer.materials[0].mainTexture = 
                ApplicationController.Instance.ContentProvider.GetPlayerModelTexture(country);
        }

        /// <summary>
        /// Components come first, because the role setup may fire animator triggers and later steps
        /// read the cached transform.
        /// </summary>
        private void Start()
        {
            InitializeComponents();
            InitializePawn();
            ResetPawnTransform();
        }

        private void SetForwardPawn()
        {
            SignForwardEvents();
        }

        private void SetWallDefenderPawn()
        {
            SignWallDefenderEvents();
            RunWallDefenderAnimationSequence();
        }

        private void SetGoalkeeperPawn()
        {
            SignGoalkeeperEvents();
        }

        private void SignGoalkeeperEvents()
        {
            EventsHolder.Instance.OnGoalkeeperInputReceived += ApplyMoveState;
        }

        /// <summary>
        /// Each handler added here must be removed in UnSignForwardEvents, otherwise the handlers
        /// stay subscribed to these events after the pawn is destroyed.
        /// </summary>
        private void SignForwardEvents()
        {
            EventsHolder.Instance.OnShootStarted += ApplyUserShootState;
            MatchLogic.OnAITurn += ApplyShootState;
            MatchLogic.OnNextTurn += SetKickerActiveState;
        }

        private void SignWallDefenderEvents()
        {
        }

        private void UnSignForwardEvents()
        {
            EventsHolder.Instance.OnShootStarted -= ApplyUserShootState;
            MatchLogic.OnAITurn -= ApplyShootState;
            MatchLogic.OnNextTurn -= SetKickerActiveState;
        }

        private void UnSignGoalkeeperEvents()
        {
            EventsHolder.Instance.OnGoalkeeperInputReceived -= ApplyMoveState;
        }

        private void UnSignWallDefenderEvents()
        {
        }

        private void InitializeComponents()
        {
            InitializeAnimator();
            InitializeTransform();
        }

        /// <summary>
        /// This only warns when the Animator is missing and never looks one up, so it has to be
        /// assigned in the inspector before any trigger is fired.
        /// </summary>
        private void InitializeAnimator()
        {	
            if (_animator) return;
            Debug.LogWarning("Animator is not set!");
        }

        private void InitializeTransform()
        {
            _transform = transform;
        }

        private void InitializePawn()
        {
            switch (_soccerPlayerType)
            {
                case PawnRole.Forward:
                    SetForwardPawn();
                    break;
                case PawnRole.WallDefender:
                    SetWallDefenderPawn();
                    break;
                case PawnRole.Goalkeeper:
                    SetGoalkeeperPawn();
                    break;
            }
        }

        /// <summary>
        /// Runs from OnDestroy and mirrors InitializePawn, so each role removes exactly the
        /// handlers it added.
        /// </summary>
        private void DisablePawn()
        {
            switch (_soccerPlayerType)
            {
                case PawnRole.Forward:
                    UnSignForwardEvents();
                    break;
                case PawnRole.WallDefender:
                    UnSignWallDefenderEvents();
                    break;
                case PawnRole.Goalkeeper:
                    UnSignGoalkeeperEvents();
                    break;
            }
        }

        private void ApplyIdleState()
        {
        }

        /// <summary>
        /// The pawn is repositioned first. If the kicker is inactive, DoAIShoot then returns
        /// without animating, but the position change still applies.
        /// </summary>
        private void ApplyShootState()
        {
            SetShootPosition();
            DoAIShoot();
        }

        private void ApplyUserShootState()
        {
            SetShootPosition();
            DoUserShoot();
        }

        private void ApplyMoveState(PawnMoveDirection pawnMoveDirection)
        {
        }

        /// <summary>
        /// Turns the whole GameObject on or off. The shoot methods check activeSelf, so a hidden
        /// kicker never plays the kick.
        /// </summary>
        private void SetKickerActiveState(bool activeState)
        {
            gameObject.SetActive(activeState);
        }

        private void DoUserShoot()
        {
            if(!gameObject.activeSelf) return;
            // The animation is handed to RunAfter with the user delay (1 second by default) rather
            // than being fired at once.
            RunAfter.runAfter(gameObject, () => PlayShootAnimation(), _userKickAnimationDelay);
        }

        private void DoAIShoot()
        {
            if(!gameObject.activeSelf) return;
            RunAfter.runAfter(gameObject, () => PlayShootAnimation(), _aiKickAnimationDelay);
        }

        /// <summary>
        /// Keeps the pawn's own height and offsets only x and z. For example, a ball at (2, 0.1,
        /// 10) with the default factors gives a pawn position of (0.9, y, 5.568).
        /// </summary>
        private void SetShootPosition()
        {
            var ballPosition = Ball.BallTransform.position;
            _transform.position = 
                new Vector3(
                    ballPosition.x + XShootPositionFactor, 
                    _transform.position.y, 
                    ballPosition.z + ZShootPositionFactor);
        }

        private void PlayShootAnimation()
        {
            _animator.SetTrigger(KickStateTrigger);
        }

        private void DoRun(PawnMoveDirection direction)
        {
        }

        private void DoStep(PawnMoveDirection direction)
        {
        }

        private void RunWallDefenderAnimationSequence()
        {
            _animator.SetTrigger(WallStateTrigger);
        }

        private void RunWallDefenderOnCollisionAnimation()
        {
            _animator.SetTrigger(SpatInFaceTrigger);
        }

        /// <summary>
        /// Puts the pawn on the ground plane at y = 0 and keeps its x and z.
        /// </summary>
        private void ResetPawnTransform()
        {
            _transform.position = 
                new Vector3(_transform.position.x, 0f, _transform.position.z);
        }

        #region Event Handlers

        /// <summary>
        /// Any collision triggers the hit animation, whatever the pawn's role or what it hit.
        /// </summary>
        private void OnCollisionEnter(Collision other)
        {
            OnCollision();
        }

        private void OnCollision()
        {
            RunWallDefenderOnCollisionAnimation();
        }

        private void OnDestroy()
        {
            DisablePawn();
        }

        #endregion
    }
}
