// Stands in for the outside gameplay kit's GoalKeeper (the project's edited copy, dressed by
// TeamInstance). No physics: the keeper dives to one side of the goal and saves a shot on that
// side, unless it flies into a top corner, which no keeper reaches. The AI keeper guesses the side
// with a chance of its level in GoalKeeperLevel; the user's keeper dives where the user's
// goalkeeper input (EventsHolder.InvokeGoalkeeperInput) says.
using Assets.Content.Scripts.Core.Pawn;
using Assets.Content.Scripts.System;
using UnityEngine;

public class GoalKeeper : MonoBehaviour
{
    public static GoalKeeper Share;

    /// <summary>
    /// 1 while the keeper has the ball in hand after a save; a pole hit clears it.
    /// </summary>
    public int _isTouchedTheBall;

    /// <summary>
    /// Set for the turns on which the user keeps goal.
    /// </summary>
    public bool IsUserControlled;

    [SerializeField] private Renderer _renderer;

    private PawnMoveDirection? _dive;

    public bool HasDived
    {
        get { return _dive.HasValue; }
    }

    private void Awake()
    {
        Share = this;
        EventsHolder.Instance.OnGoalkeeperInputReceived += OnGoalkeeperInput;
    }

    private void OnDestroy()
    {
        EventsHolder.Instance.OnGoalkeeperInputReceived -= OnGoalkeeperInput;
    }

    public void SetUniform(TeamInstance country)
    {
        _renderer.materials[0].mainTexture = ApplicationController.Instance.ContentProvider.GetGoalkeeperModelTexture(country);
    }

    public void ResetDive()
    {
        _dive = null;
        _isTouchedTheBall = 0;
    }

    /// <summary>
    /// The AI keeper dives as the ball is kicked; the user's keeper has already dived or waits for
    /// the input.
    /// </summary>
    public void ReactToShot(Area area)
    {
        if (IsUserControlled)
        {
            return;
        }
        var level = GoalKeeperLevel.share;
        _dive = Random.Range(0, level.getMaxLevel()) < level.getLevel()
            ? ToDirection(area)
            : (PawnMoveDirection)Random.Range(0, 3);
    }

    public bool Saves(Area area, bool inTopCorner)
    {
        var saved = area != Area.Out && !inTopCorner && _dive == ToDirection(area);
        _isTouchedTheBall = saved ? 1 : 0;
        Debug.Log($"[{GetType().Name}][Saves]dive {_dive}: {(saved ? "saved" : "not saved")}");
        return saved;
    }

    private void OnGoalkeeperInput(PawnMoveDirection direction)
    {
        if (IsUserControlled && !_dive.HasValue)
        {
            _dive = direction;
        }
    }

    private static PawnMoveDirection ToDirection(Area area)
    {
        return area == Area.Left ? PawnMoveDirection.Left : area == Area.Right ? PawnMoveDirection.Right : PawnMoveDirection.Center;
    }
}
