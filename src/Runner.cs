/*
 * Animates a runner figure. When it starts while active, it waits _runAnimationDelay through
 * RunAfter and then fires the first trigger in its list, and SetUniform swaps its kit texture.
 */
using UnityEngine;

public class Runner : MonoBehaviour
{
    [SerializeField]
    private Transform _transform;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private Renderer _renderer;

    [SerializeField]
    private string[] _runAnimationTriggers;

    [SerializeField]
    private float _runAnimationDelay;

    #region Unity

    private void Start()
    {
        Run();
    }

    #endregion

    #region Signings for events

    private void SignForEvents()
    {
        MatchLogic.OnNextTurn += ResetPosition;
    }

    #endregion

    #region Handler methods

    private void ResetPosition(bool turn)
    {
    }


    #endregion

    #region UserInterfaceMethods

    private void Run()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        RunAfter.runAfter(gameObject, PlayAnimation, _runAnimationDelay);
    }

    private void PlayAnimation()
    {
        // The serialized trigger list needs at least one entry, or this index throws.
        _animator.SetTrigger(_runAnimationTriggers[0]);
    }

    public void SetUniform(TeamInstance country)
    {
        // Loads "Uniform/Player/Player_" followed by the country's string form from Resources into
        // the third material, as Kicker does.
        _renderer.materials[2].mainTexture = (Texture2D)Resources.Load("Uniform/Player/Player_" + country);
    }

    #endregion
}
