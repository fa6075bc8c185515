/*
 * Run/walk switching for bosses: SetRunState applies run or walk speed and the matching animation
 * flags. A repeat call is skipped unless the Freeze state changed or a change is forced.
 */
using UnityEngine;
using System;

public abstract class BossMoveNormalAttack : BossMove
{
    /// <summary>
    /// Nullable, so the first SetRunState call always applies.
    /// </summary>
    public bool? _isRunState;
    public bool _freezeState;
    public bool forceChangeState;

    public void SetRunState(bool runState)
    {
        // CheckSpeedChange updates _freezeState as it runs. Because of short-circuiting, it runs
        // only when the requested state matches the current one and a value exists.
        if (_isRunState.HasValue && runState.Equals(_isRunState.Value) && !CheckSpeedChange() && !forceChangeState)
        {
            return;
        }
        _isRunState = runState;
        forceChangeState = false;
        if (runState)
        {
            SetAgentSpeed((info as BossInformation).runSpeed);
        }
        else
        {
            SetAgentSpeed((info as BossInformation).walkSpeed);
        }
        info.AnimationScript().SetBoolAnimation("Run", runState);
        info.AnimationScript().SetWalkEnabled(!runState);
    }

    bool CheckSpeedChange()
    {
        bool check = false;
        if (info.ContainsState(BossState.Freeze) != _freezeState)
        {
            check = true;
            _freezeState = info.ContainsState(BossState.Freeze);
        }
        return check;
    }

    public override void Dizziness()
    {
        base.Dizziness();
        // Forces the next SetRunState to reapply speed and animation even if the run state is
        // unchanged.
        forceChangeState = true;
        info.AnimationScript().SetBoolAnimation("Run", false);
        info.AnimationScript().SetWalkEnabled(false);
    }
}
