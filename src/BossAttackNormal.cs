/*
 * Runs a boss's melee attack. CheckAttack<C> is polled with the concrete move-script type. It
 * returns early while paused, while an attack is running or while the boss is in a skill,
 * fall-down, black-hole or dizziness state. Otherwise, when the ball is within attackRange, it
 * turns the boss to the ball, fires the "Attack" trigger and freezes movement, and it also
 * switches the run state by checkAttackRange. The On... hooks then go in order: show particles,
 * start the AttackActionCheck coroutine that calls OnAttackBall, stop it, and release movement.
 * _isAttackTime is the shared flag that blocks a new attack until one of the reset paths clears
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BossAttackNormal : BossAttack
{
    /// <summary>
    /// checkAttackRange only switches the run state, attackRange starts the attack, and attackAngle
    /// is the largest flat angle, in degrees, that InAngle accepts, using a strict less-than.
    /// </summary>
    public float checkAttackRange = 8;
    public float attackRange = 3;
    public float attackAngle = 30;
    public Transform normalAttackParticle;
    /// <summary>
    /// Filled once in Awake from every ParticleSystem under normalAttackParticle, so Pause and
    /// SetTimeScale reach every child effect.
    /// </summary>
    private List<ParticleSystem> normalAttackParticleList = new List<ParticleSystem>();
    /// <summary>
    /// Set when an attack starts; while true, CheckAttack returns before any range test.
    /// </summary>
    public bool _isAttackTime = false;

    public override void Awake()
    {
        base.Awake();
        normalAttackParticleList.AddRange(Helper.GetAllChildComponent<ParticleSystem>(normalAttackParticle));
    }

    public override void Init()
    {
        base.Init();
        normalAttackParticle.gameObject.SetActive(false);
        _isAttackTime = false;
    }

    public override void Died()
    {
        base.Died();
        normalAttackParticle.gameObject.SetActive(false);
        // String-based StopCoroutine only stops coroutines that were started by the same string
        // name, which OnAttackAnimationStart uses.
        StopCoroutine("AttackActionCheck");
    }

    /// <summary>
    /// C must be the runtime type of info.MoveScript(), because the run state is set through an
    /// as-cast to C.
    /// </summary>
    public void CheckAttack<C>() where C:BossMoveNormalAttack
    {
        if (isPause)
            return;
        if (_isAttackTime)
            return;
        if (info.ContainsState(BossState.Skill))
            return;
        if (info.ContainsState(BossState.Falldown))
            return;
        if (info.ContainsState(BossState.BlackHoleFly))
            return;
        if (info.ContainsState(BossState.BlackHoleInset))
            return;
        if (info.ContainsState(BossState.Dizziness))
            return;
        if (InRange(attackRange))
        {
            _isAttackTime = true;
            // The ball's Y is replaced with the boss's own height, so LookAt turns the boss only
            // about the vertical axis and never tilts it.
            transform.LookAt(Helper.ResetVector3Y(Singleton<GameManager>.main.ballInformation.transform.position, transform.position.y));
            info.AnimationScript().SetTriggerAnimation("Attack");
            (info.MoveScript() as BossMove).CanFindball(false);
            // The path is cleared and position and rotation are frozen so the boss stands still
            // for the swing. OnAttackAnimationOver or InterruptAttack undoes this.
            info.MoveScript().GetAgent().ResetPath();
            info.MoveScript().FreezePosition(true);
            info.MoveScript().FreezeRotation(true);

        }
        // Checked even on the frame an attack starts. With the defaults 3 and 8, a ball 5 units
        // away starts no attack but sets the run state to true.
        if(InRange(checkAttackRange))
        {
            (info.MoveScript() as C).SetRunState(true);
        }
        else if(!InRange(checkAttackRange))
        {
            (info.MoveScript() as C).SetRunState(false);
        }
    }

    public virtual void OnAttackAnimationAwake()
    {
        normalAttackParticle.gameObject.SetActive(false);
        // Switching the object off and then on re-enables it even when it is still active from the
        // previous swing.
        normalAttackParticle.gameObject.SetActive(true);
    }

    public virtual void OnAttackAnimationStart()
    {
        StopCoroutine("AttackActionCheck");
        // Stopping first keeps at most one AttackActionCheck instance running when the hook fires
        // again.
        StartCoroutine("AttackActionCheck");
    }

    public virtual void OnAttackCostBloodAnimationOver()
    {
        StopCoroutine("AttackActionCheck");
    }

    IEnumerator AttackActionCheck()
    {
        while (true)
        {
            if (!isPause)
            {
                // The hit zone is wider than the start range (6 units with the default 3) and must
                // also pass the angle test. OnAttackBall can run on consecutive frames while the
                // ball stays inside.
                if (InRange(attackRange + 3) && InAngle(Singleton<GameManager>.main.ballInformation.transform))
                {
                    if (info.ContainsState(BossState.Falldown))
                    {
                        // Being knocked down ends the check for the rest of this swing.
                        yield break;
                    }
                    OnAttackBall();
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }

    public virtual void OnAttackAnimationOver()
    {
        // In a disabling state the boss stays frozen and _isAttackTime stays set. Clearing is left
        // to FalldownOver, BlackHoleEffect, Dizziness or InterruptAttack.
        if (info.ContainsState(BossState.Falldown) || info.ContainsState(BossState.BlackHoleFly) || info.ContainsState(BossState.BlackHoleInset) || info.ContainsState(BossState.Dizziness))
        {
            return;
        }
        (info.MoveScript() as BossMove).CanFindball(true);
        info.MoveScript().FreezePosition(false);
        info.MoveScript().FreezeRotation(false);
        _isAttackTime = false;
    }

    /// <summary>
    /// Empty hook for subclasses, called from AttackActionCheck for each hit frame.
    /// </summary>
    public virtual void OnAttackBall()
    {

    }

    bool InAngle(Transform target)
    {
        bool inAngle = false;
        Vector3 forward = Helper.ResetVector3Y(transform.forward,0);
        // Both vectors are flattened onto XZ, so height differences are ignored. Vector3.Angle
        // ignores their lengths. A ball 45° off forward fails with the default attackAngle of 30.
        Vector3 tar = Helper.ResetVector3Y((target.position - transform.position).normalized,0);
        var angle = Vector3.Angle(forward, tar);
        if (angle < attackAngle)
        {
            inAngle = true;
        }
        return inAngle;
    }

    public override void Falldown()
    {
        base.Falldown();
        StopCoroutine("AttackActionCheck");
    }

    public override void FalldownOver()
    {
        base.FalldownOver();
        // Only the attack flag is cleared here. Movement stays as the base Falldown handling left
        // it.
        _isAttackTime = false;
    }

    void SetNormalAttackParticleSpeed(float speed)
    {
        for (int i = 0; i < normalAttackParticleList.Count; i++)
        {
            normalAttackParticleList[i].playbackSpeed = speed;
        }
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        foreach (var item in normalAttackParticleList)
        {
            if (pause)
            {
                // Resume only systems that are actually paused, so effects that were stopped or
                // never played are not started by unpausing.
                item.Pause();
            }
            else if (item.isPaused)
            {
                item.Play();
            }
        }

    }

    public override void Interrupt()
    {
        base.Interrupt();
        StopCoroutine("AttackActionCheck");
        foreach (var item in normalAttackParticleList)
        {
            // Interrupt only pauses the particles. A later Pause(false) resumes them, because they
            // report isPaused.
            item.Pause();
        }
    }

    public override void SetTimeScale(float timeScale)
    {
        base.SetTimeScale(timeScale);
        SetNormalAttackParticleSpeed(timeScale);
    }

    public override void InterruptAttack()
    {
        base.InterruptAttack();

        StopCoroutine("AttackActionCheck");

        (info.MoveScript() as BossMove).CanFindball(true);
        info.MoveScript().FreezePosition(false);
        info.MoveScript().FreezeRotation(false);
        _isAttackTime = false;
    }

    public override void BlackHoleEffect()
    {
        base.BlackHoleEffect();

        StopCoroutine("AttackActionCheck");
        // The flag is cleared but the movement freeze is not released here.
        _isAttackTime = false;
    }

    public override void Dizziness()
    {
        base.Dizziness();

        StopCoroutine("AttackActionCheck");
        // As in BlackHoleEffect, only the coroutine and flag are reset.
        _isAttackTime = false;
    }
}
