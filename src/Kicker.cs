/*
 * Positions and animates the kicker figure around each turn through static events, subscribing in
 * Awake and unsubscribing in OnDestroy. A new turn places it at a fixed offset from the ball and
 * turns it to face the ball, OnNextTurn shows or hides it, and an AI turn plays the kick after a
 * delay, but only while it is shown.
 */
using UnityEngine;

public class Kicker : MonoBehaviour
{

    public static Kicker Instance;

    [SerializeField]
    private Transform _transform;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private Renderer _renderer;

    [SerializeField]
    private string _kickAnimationTrigger;

    [SerializeField]
    private float _xBallPositionFactor = -3f;

    [SerializeField]
    private float _zBallPositionFactor = -5f;

    [SerializeField]
    private float _kickAnimationDelay = 1.75f;

    #region Unity

    private void Awake()
    {
        // Every Awake overwrites Instance, so the last kicker to wake is the one referenced.
        Instance = this;
        SignForEvents();
    }

    private void OnDestroy()
    {
        UnSignForEvents();
    }

    #endregion

    #region Signings for events

    private void SignForEvents()
    {
        Shoot.EventDidPrepareNewTurn += ResetPosition;
        MatchLogic.OnNextTurn += SetKickerActiveState;
        MatchLogic.OnAITurn += DoKick;
    }

    private void UnSignForEvents()
    {
        Shoot.EventDidPrepareNewTurn -= ResetPosition;
        MatchLogic.OnNextTurn -= SetKickerActiveState;
        MatchLogic.OnAITurn -= DoKick;
    }

    #endregion

    #region Handler methods

    private void ResetPosition()
    {
        Vector3 position = Ball.BallTransform.position;
        // It keeps its own height and offsets only x and z; with the defaults, a ball at (0, y,
        // 10) puts the kicker at (-3, its own y, 5).
        _transform.position = new Vector3(position.x + _xBallPositionFactor, _transform.position.y, position.z + _zBallPositionFactor);
        _transform.LookAt(Ball.BallTransform);
    }


    private void SetKickerActiveState(bool activeState)
    {
        gameObject.SetActive(activeState);
    }

    private void DoKick()
    {
        // The handlers stay subscribed while the object is hidden, so this check stops a hidden
        // kicker from animating.
        if (!gameObject.activeSelf)
        {
            return;
        }
        RunAfter.runAfter(gameObject, PlayAnimation, _kickAnimationDelay);
    }

    #endregion

    #region UserInterfaceMethods

    private void PlayAnimation()
    {
        _animator.SetTrigger(_kickAnimationTrigger);
    }

    public void SetUniform(TeamInstance country)
    {
        _renderer.materials[2].mainTexture = (Texture2D)Resources.Load("Uniform/Player/Player_" + country);
    }

    #endregion

}
