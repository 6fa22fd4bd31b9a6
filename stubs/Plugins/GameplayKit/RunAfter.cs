// Stands in for the outside gameplay kit's RunAfter: runs an action after a delay in scaled time
// (so a paused game waits), on a helper component of the given object.
using System;
using System.Collections;
using UnityEngine;

public class RunAfter : MonoBehaviour
{
    public static void runAfter(GameObject target, Action action, float delay)
    {
        var runner = target.AddComponent<RunAfter>();
        runner.StartCoroutine(runner.Run(action, delay));
    }

    private IEnumerator Run(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(this);
        action();
    }
}
