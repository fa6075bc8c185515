/*
 * Normal enemy animation setup: Init enables the animator with walking off. While the enemy is
 * frozen, its animator speed is held near zero whether pausing or unpausing.
 */
using UnityEngine;

public class NormalEnemyAnimation : EnemyAnimation
{
    public override void Init()
    {
        base.Init();
        SetEnabled(true);
        SetWalkEnabled(false);
    }

    public override void Died()
    {

    }

    public override void Pause(bool pause)
    {
        if (info.ContainsState(NormalEnemyState.Freeze))
            animator.speed = 0.000001f;
        else
            base.Pause(pause);
    }
}
