// Stands in for the outside gameplay kit's Shoot and ShootAI. No physics: a shot's aim is a point
// of the goal mouth seen from the kicker (x -1 left post .. 1 right post, y 0 ground .. 1 bar);
// outside it the shot misses. The ball is put where it flies, the goalkeeper reacts, and after the
// flight GoalDetermine reports the shot (a shot at the user's keeper lands once the keeper dived).
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class Shoot : MonoBehaviour
{
    public static Shoot share;

    public static event Action EventDidPrepareNewTurn;
    public static event Action EventShoot;

    private const float GoalHalfWidth = 3.66f;
    private const float GoalHeight = 2.44f;
    private const float TopCorner = 0.7f;

    [SerializeField] private float _flightTime = 0.5f;

    private Vector3? _ballSpot;

    private void Awake()
    {
        share = this;
    }

    public void PrepareNewTurn()
    {
        if (_ballSpot.HasValue)
        {
            Ball.BallTransform.position = _ballSpot.Value;
        }
        GoalKeeper.Share.ResetDive();
        if (EventDidPrepareNewTurn != null)
        {
            EventDidPrepareNewTurn();
        }
    }

    /// <summary>
    /// The AI aims wider and higher the better its curve (0..1), and misses its aim by less the
    /// better its shot (0..1); a shot aimed low runs along the ground.
    /// </summary>
    public Vector2 AimAI(float curve, float accuracy)
    {
        var side = Random.Range(-1, 2);
        var spread = (1f - Mathf.Clamp01(accuracy)) * 0.5f;
        var reach = 0.2f + 0.5f * Mathf.Clamp01(curve);
        return new Vector2(side * reach + Random.Range(-spread, spread), Mathf.Max(0f, reach + Random.Range(-spread, spread)));
    }

    public void ShootBall(Vector2 aim)
    {
        StartCoroutine(Fly(aim));
    }

    private IEnumerator Fly(Vector2 aim)
    {
        var area = GetArea(aim);
        GoalDetermine.share.StartShoot();
        _ballSpot = _ballSpot ?? Ball.BallTransform.position;
        Ball.BallTransform.position = new Vector3(aim.x * GoalHalfWidth, aim.y * GoalHeight, 0f);
        Debug.Log($"[{GetType().Name}][ShootBall]aim {aim.x:0.00}, {aim.y:0.00}: {area}");
        if (EventShoot != null)
        {
            EventShoot();
        }
        GoalKeeper.Share.ReactToShot(area);

        yield return new WaitForSeconds(_flightTime);
        while (!GoalKeeper.Share.HasDived)
        {
            yield return null;
        }

        var saved = GoalKeeper.Share.Saves(area, Mathf.Abs(aim.x) > TopCorner && aim.y > TopCorner);
        GoalDetermine.share.FinishShoot(area != Area.Out && !saved, area);
    }

    private static Area GetArea(Vector2 aim)
    {
        if (Mathf.Abs(aim.x) > 1f || aim.y < 0f || aim.y > 1f)
        {
            return Area.Out;
        }
        return aim.x < -1f / 3 ? Area.Left : aim.x > 1f / 3 ? Area.Right : Area.Center;
    }
}
