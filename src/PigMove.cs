/*
 * Gives a pig enemy a timed charge in the direction it faces. After StartMove, checkDashInvoke
 * runs CheckDash, which dashes when the ball is within releaseDashRange and otherwise polls until
 * it is. Dash stops walking and makes the rigidbody physical; dashActionInvoke then sets a forward
 * velocity, and CheckOutNavMesh ends the run near a nav mesh edge. DashOver restores kinematic
 * movement, and resumuMoveInvoke calls RusumeMove to chase again and reschedule the check.
 * DiedAction is the shared cleanup used on death, freeze, interrupt, tornado, black hole and
 * dizziness.
 */
using System.Collections;
using UnityEngine;

public class PigMove : NormalEnemyMove
{
    #region Var
    /// <summary>
    /// _prepareDash covers the wind-up plus the run, while _isDashTime covers only the run.
    /// </summary>
    bool _isDashTime;
    bool _prepareDash;
    DoInvoke checkDashInvoke;
    DoInvoke resumuMoveInvoke;
    DoInvoke dashActionInvoke;

    /// <summary>
    /// Reused hit record that FindClosestEdge fills on each poll.
    /// </summary>
    NavMeshHit agentHit;
    float dashSpeed = 10f;

    float skillInterval = 10f;

    float releaseDashRange = 15f;
    #endregion

    #region override method
    public override void FreezeComing()
    {
        base.FreezeComing();
        DiedAction();
    }

    #region 移动
    public override void Init()
    {
        base.Init();
        // The method names are passed as strings, so they must match CheckDash, RusumeMove and
        // DashAction exactly.
        checkDashInvoke = new DoInvoke(this, "CheckDash", skillInterval, false, 1f);
        resumuMoveInvoke = new DoInvoke(this, "RusumeMove", 0.5f, false, 1f);
        dashActionInvoke = new DoInvoke(this, "DashAction", 1.5f, false, 1f);
    }

    protected override void StartMove()
    {
        base.StartMove();
        checkDashInvoke.RestartInvoke(1f);
    }

    public override void Died()
    {
        base.Died();
        DiedAction();
    }

    void DiedAction()
    {
        _isDashTime = false;
        _prepareDash = false;
        // Velocity is zeroed so a dash that is cut short does not keep sliding.
        info.BodyScript().GetRigidbody().velocity = Vector3.zero;
        StopCoroutine("DashCheckRange");
        StopCoroutine("CheckOutNavMesh");
        checkDashInvoke.CancelInvoke(false);
        resumuMoveInvoke.CancelInvoke(false);
        dashActionInvoke.CancelInvoke(false);
    }
    #endregion

    #region 技能
    void CheckDash()
    {
        // The pig dashes only when close: at 20 units it waits, and at 15 or less it dashes now.
        if (Vector3.Distance(tra.position, GameManager.main.ballInformation.GetPosition()) > releaseDashRange)
        {
            StartCoroutine("DashCheckRange");
        }
        else
        {
            Dash();
        }
    }

    IEnumerator DashCheckRange()
    {
        while (true)
        {
            yield return new WaitForSeconds(GameGrobal.deltaTime);
            if (!isPause)
            {
                if (Vector3.Distance(tra.position, GameManager.main.ballInformation.GetPosition()) <= releaseDashRange)
                {
                    Dash();
                    yield break;
                }
            }
        }
    }
    
    void Dash()
    {
        // The poll can fire after death or before the enemy starts acting, so both conditions are
        // checked again.
        if (info.IsDied() || !info.IsStartAction()) return;
        if (_prepareDash) return;
        _prepareDash = true;
        info.AnimationScript().SetWalkEnabled(false);
        info.AnimationScript().SetTriggerAnimation("DashPre");
        StopMove();
        // The rigidbody becomes non-kinematic so the velocity set in DashAction moves it, and
        // FreezeRotation keeps the heading fixed.
        info.BodyScript().GetRigidbody().isKinematic = false;
        FreezeRotation(true);
        dashActionInvoke.RestartInvoke(1f);
    }

    void DashAction()
    {
        info.AnimationScript().SetBoolAnimation("Dash", true);
        _isDashTime = true;
        // Speed scales with game speed: dashSpeed 10 at timeScale 2 gives 20 units per second
        // along the facing.
        info.BodyScript().GetRigidbody().velocity = tra.forward * dashSpeed * timeScale;
        StartCoroutine("CheckOutNavMesh");
    }

    public void DashOver()
    {
        // Returns when no run is active, so extra calls do nothing.
        if (!_isDashTime) return;
        _isDashTime = false;
        _prepareDash = false;
        FreezeRotation(false);
        info.AnimationScript().SetBoolAnimation("Dash", false);
        info.BodyScript().GetRigidbody().isKinematic = true;
        info.BodyScript().GetRigidbody().velocity = Vector3.zero;
        resumuMoveInvoke.RestartInvoke(1f);
    }

    void RusumeMove()
    {
        // A frozen pig does not resume, and the dash check is not rescheduled either.
        if (info.ContainsState(NormalEnemyState.Freeze)) return;
        Chasing();
        checkDashInvoke.RestartInvoke(1f);
    }
    #endregion

    #region 暫停
    public override void Pause(bool pause)
    {
        base.Pause(pause);
        checkDashInvoke.Pause(pause);
        resumuMoveInvoke.Pause(pause);
        dashActionInvoke.Pause(pause);
        // isPause does not stop rigidbody velocity, so velocity is zeroed on pause and rebuilt
        // from the facing on resume.
        if (_isDashTime)
        {
            if (pause)
            {
                info.BodyScript().GetRigidbody().velocity = Vector3.zero;
            }
            else
            {
                info.BodyScript().GetRigidbody().velocity = tra.forward * dashSpeed * timeScale;
            }
        }
    }
    #endregion

    #region 中斷
    public override void Interrupt()
    {
        base.Interrupt();
        DiedAction();
    }
    #endregion

    #region GameSpeed
    public override void SetTimeScale(float timeScale)
    {
        base.SetTimeScale(timeScale);
        if (_isDashTime)
        {
            // The velocity is recomputed for the new scale; for example, timeScale 0.5 gives 5
            // units per second.
            info.BodyScript().GetRigidbody().velocity = tra.forward * dashSpeed * timeScale;
        }
    }

    #endregion

    #region 技能
    IEnumerator CheckOutNavMesh()
    {
        while (true)
        {
            if (!isPause)
            {
                // The check runs before the first wait, so a dash that starts right at an edge
                // ends at once.
                _agent.FindClosestEdge(out agentHit);
                if (agentHit.hit)
                {
                    // && binds tighter than ||, so the dash ends when an edge under 0.5 units lies
                    // within 90 degrees ahead, or when any edge is under 0.1 units. For example,
                    // an edge 0.3 ahead stops the pig, one 0.3 behind does not, and one 0.05 away
                    // in any direction does.
                    if (Vector3.Angle(tra.forward, agentHit.position - tra.position) < 90f && agentHit.distance < 0.5f || agentHit.distance < 0.1f)
                    {
                        DashOver();
                        break;
                    }
                }
            }
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }

    public override void TornadoComing()
    {
        base.TornadoComing();
        DiedAction();
    }

    public override void BlackHoleEffect()
    {
        base.BlackHoleEffect();
        DiedAction();
        // Beyond DiedAction, this also releases the rotation freeze and clears the Dash animation
        // bool.
        _isDashTime = false;
        _prepareDash = false;
        FreezeRotation(false);
        info.AnimationScript().SetBoolAnimation("Dash", false);
    }

    public override void BlackHoleDisapperDropOnGround()
    {
        if (!info.IsDied())
        {
            base.BlackHoleDisapperDropOnGround();
            // The Dash bool is cleared before movement restarts.
            info.AnimationScript().SetBoolAnimation("Dash", false);
            StartMove();
        }
    }

    public override void Dizziness()
    {
        base.Dizziness();
        DiedAction();
        _isDashTime = false;
        _prepareDash = false;
        FreezeRotation(false);
        info.AnimationScript().SetBoolAnimation("Dash", false);
    }

    public override void DizzinessOver()
    {
        if (!info.IsDied())
        {
            base.DizzinessOver();
            info.AnimationScript().SetBoolAnimation("Dash", false);
            StartMove();
        }
    }
    #endregion
    #endregion
}
