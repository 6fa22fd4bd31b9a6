// Stands in for the outside gameplay kit's Ball: the ball's transform, shared through a static.
using UnityEngine;

public class Ball : MonoBehaviour
{
    public static Transform BallTransform;

    private void Awake()
    {
        BallTransform = transform;
    }
}
