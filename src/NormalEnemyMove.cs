/*
 * Moves a normal enemy toward the ball with a navmesh agent. Init schedules PrepareMoveCheck after
 * 3 seconds. That check starts chasing only if the enemy is alive, movable and in none of the
 * freeze, tornado, black-hole or dizziness states; guide mode skips every check. IChasing
 * re-targets the agent at the ball, waiting longer between re-paths the farther the enemy is. The
 * black-hole handlers disable the agent and swap the body mesh for a pooled particle, then drop
 * the enemy to the ground and restore both.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class NormalEnemyMove : EnemyMove
{
    protected bool isChasing;
    float _lastRepathTime;
    [SerializeField]
    float _repathInterval = 0.2f;
    DoInvoke prepareMoveCheckInvoke;
    float waitTimeMove = 3;
    Tween blackHoleDisapperTween;
    Transform blackBall;

    protected override void Awake()
    {
        base.Awake();
        prepareMoveCheckInvoke = new DoInvoke(this, "PrepareMoveCheck", waitTimeMove);
    }
    public override void Died()
    {
        // Stops a pending drop tween and clears the particle, so a dead enemy goes back to the
        // pool with its mesh visible.
        blackHoleDisapperTween.Interrupt();
        if (blackBall != null)
        {
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Despawn(blackBall);
            blackBall = null;
        }
        info.BodyScript().bodyMesh.gameObject.SetActive(true);
      

    }
  

    public override void Init()
    {
        base.Init();
        // Restores movement, the agent and the original speed before scheduling the move check.
        SetMoveEnable(true);
        SetAgentEnable(true);
        SetAgentSpeed(GetOriginalSpeed());
        PrepareMove();
    }

    protected void PrepareMove()
    {
        prepareMoveCheckInvoke.RestartInvoke();
    }
    private void PrepareMoveCheck()
    {
        if (GameGrobal.isGuide)
        {
            StartMove();
            return;
        }

        // Any of these conditions leaves the enemy idle. Nothing here reschedules the check.
        if (info.IsDied()) return;
        if (!_moveEnable)
        {
            return;
        }
     
        if (info.ContainsState(NormalEnemyState.Freeze))
        {
            return;
        }
        if (info.ContainsState(NormalEnemyState.Tornado))
        {
            return;
        }
        if (info.ContainsState(NormalEnemyState.BlackHoleFly))
        {
            return;
        }
        if (info.ContainsState(NormalEnemyState.BlackHoleInset))
        {
            return;
        }
        if (info.ContainsState(NormalEnemyState.Dizziness))
        {
            return;
        }
     
       StartMove();
    }
    protected virtual void StartMove()
    {
        info.SetStartAction(true);
        Chasing();
    }


    public void Chasing()
    {
        // Stopping first keeps two chase loops from running at once.
        StopCoroutine("IChasing");
        StartCoroutine("IChasing");
    }
    IEnumerator IChasing()
    {
        yield return new WaitForSeconds(GameGrobal.deltaTime);
        isChasing = true;
        info.AnimationScript().SetWalkEnabled(true);
        // Backdates the last re-path so the first check is already overdue.
        _lastRepathTime = Time.time - _repathInterval;
        while (true)
        {
            yield return new WaitForSeconds(GameGrobal.deltaTime);
            // The interval is 0.2 plus 2 percent of the distance to the ball, clamped to between
            // 0.2 and 10. Example: 40 units gives 1.0 second; 600 units would give 12.2 but is
            // capped at 10.
            if (!isPause && Time.time - _lastRepathTime > Mathf.Clamp(_repathInterval + Vector3.Distance(tra.position, Singleton<GameManager>.main.ballInformation.GetPosition()) * 0.02f, _repathInterval, 10f))
            {




                _lastRepathTime = Time.time;
                if (GameGrobal.isGuide)
                {
                    // At guide step 41 the agent heads 10 units along negative X instead of to the
                    // ball; continue skips the ball destination.
                    if (Singleton<GameManager>.main._guideIndex == 41)
                    {
                        _agent.SetDestination(tra.position + new Vector3(-10,0,0));
                        continue;
                    }
                         
                }
                _agent.SetDestination(Singleton<GameManager>.main.ballInformation.GetPosition());


            }
        }

    }
    public void StopMove()
    {
        isChasing = false;
        StopCoroutine("IChasing");
        // ResetPath may only be called on an active agent, so the call is skipped while the agent
        // is disabled.
        if (_agent.enabled) _agent.ResetPath();
    }

    public override void Pause(bool pause)
    {
        // While frozen, the agent speed is forced to 0 in place of the base pause handling, so
        // unpausing does not restart movement.
        if (info.ContainsState(NormalEnemyState.Freeze))
        {
            SetAgentSpeed(0);
        }
        else
        {
            base.Pause(pause);
        }

        prepareMoveCheckInvoke.Pause(pause);
    }

    public override void Interrupt()
    {
        base.Interrupt();
        StopMove();
        prepareMoveCheckInvoke.CancelInvoke();
    }


    /// <summary>
    /// Empty hooks that NormalEnemyEffect calls before a flight, a freeze or a tornado.
    /// </summary>
    public virtual void FlyComing()
    {
    }
    public virtual void FreezeComing()
    {
    }
    public virtual void TornadoComing()
    {
    }

    public override void BlackHoleEffect()
    {
        base.BlackHoleEffect();
        StopMove();
        SetAgentEnable(false);

        (info.LocationScript() as NormalEnemyLocation).SetShadowDisplay(false);
        // The particle is parented to the enemy, so it travels with it while the mesh is hidden.
        blackBall = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Spawn("blackholes", tra.position, Quaternion.identity,tra);
        info.BodyScript().bodyMesh.gameObject.SetActive(false);
    }



    public override void BlackHoleDisapper()
    {
        base.BlackHoleDisapper();
        // Looks for ground up to 9 units below. The drop is speed-based, moving at 20 units per
        // second.
        Vector3 dropPoint = Helper.GetRaycastPoint(tra.position, Vector3.down, 9);
        blackHoleDisapperTween = tra.DOMove(dropPoint, 20).SetSpeedBased().OnComplete(BlackHoleDisapperDropOnGround);

        if (blackBall != null)
        {
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Despawn(blackBall);
            blackBall = null;
        }
        info.BodyScript().bodyMesh.gameObject.SetActive(true);
    }

    public virtual void BlackHoleDisapperDropOnGround()
    {
        // On landing, agent control and the shadow return, and any leftover particle is cleared.
        SetAgentEnable(true);
        (info.LocationScript() as NormalEnemyLocation).SetShadowDisplay(true);
        if (blackBall != null)
        {
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Despawn(blackBall);
            blackBall = null;
        }
        info.BodyScript().bodyMesh.gameObject.SetActive(true);
      

    }

    public override void Dizziness()
    {
        base.Dizziness();
        // Zeroes agent velocity before stopping, so the enemy does not slide during the hop.
        GetAgent().velocity = Vector3.zero;
        StopMove();
        SetAgentEnable(false);
        SetMoveEnable(false);

    }
    public override void DizzinessOver()
    {
        base.DizzinessOver();
        // Gives the agent back after the hop.
        SetAgentEnable(true);

    }
}
