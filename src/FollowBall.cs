/*
 * Copies the target's position onto this object every frame and leaves rotation alone; with no
 * target, nothing moves.
 */
using UnityEngine;

public class FollowBall : Singleton<FollowBall>
{
    public Transform target;
    public Transform tra;

    private void Start()
    {
        tra = transform;
    }

    private void Update()
    {
        if (target)
            tra.position = target.position;
    }
}
