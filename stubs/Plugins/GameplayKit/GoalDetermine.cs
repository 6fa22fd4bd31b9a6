// Stands in for the outside gameplay kit's GoalDetermine: reports how each shot ended, once.
using System;
using UnityEngine;

public class GoalDetermine : MonoBehaviour
{
    public static GoalDetermine share;

    public static event Action<bool, Area> EventFinishShoot;

    private bool _shotIsFlying;

    private void Awake()
    {
        share = this;
    }

    public void StartShoot()
    {
        _shotIsFlying = true;
    }

    /// <summary>
    /// A ball that hits the woodwork ends the shot without a goal.
    /// </summary>
    public void hitPole(Area area, Vector3 point)
    {
        Debug.Log($"[{GetType().Name}][hitPole]{area} at {point.x}, {point.y}");
        FinishShoot(false, area);
    }

    public void FinishShoot(bool isGoal, Area area)
    {
        if (!_shotIsFlying)
        {
            return;
        }
        _shotIsFlying = false;
        Debug.Log($"[{GetType().Name}][FinishShoot]{(isGoal ? "GOAL" : "no goal")} ({area})");
        if (EventFinishShoot != null)
        {
            EventFinishShoot(isGoal, area);
        }
    }
}
