/*
 * Runs the monkey boss's two skills: a banana throw launched on a timer and a jump with the
 * RangeOut launch type. It also unwinds them when the boss is knocked down, pulled by a black
 * hole, dazed on the ground, interrupted or killed. LaunchSkill checks the blocking states, and
 * SkillTime halts attacking and pathing and records _skillType. The throw then ends through
 * FireBananaAnimationOver, and the jump ends after landing, when jumpOverInvoke calls JumpOver.
 * Thrown bananas stay in fireBananaList until their flight callback removes them, so Died can stop
 * any still in the air.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class MonkeySkill : BossSkill
{
    public enum MonkeySkillType
    {
        None,
        Banana,
        Jump
    }
    public Transform rightHandFireBananaPosition;
    public Transform leftHandFireBananaPosition;
    public MonkeySkill_DeathJump deathJump;
    /// <summary>
    /// _skillType is None between skills; the interruption handlers read it to choose which skill
    /// to unwind.
    /// </summary>
    public MonkeySkillType _skillType;
    private DoInvoke jumpOverInvoke;
    /// <summary>
    /// A bullet is added when it is spawned and removed by its own completion callback.
    /// </summary>
    private List<MonkeySkill_Attack_BananaBullet> fireBananaList = new List<MonkeySkill_Attack_BananaBullet>();
    public override void Init()
    {
        base.Init();

        // Died does not empty this list, so clearing it here drops entries left from an earlier
        // run.
        fireBananaList.Clear();
        skillsDetail.Add(new BossSkillDetail(BossSkillLaunchType.Timer, MonkeySkillType.Banana.ToString(), 10, 30));
        skillsDetail.Add(new BossSkillDetail(BossSkillLaunchType.RangeOut, MonkeySkillType.Jump.ToString(), 20));
        _skillType = MonkeySkillType.None;
        // JumpOver is scheduled by name through this DoInvoke; the jump's landing callback
        // restarts it.
        jumpOverInvoke = new DoInvoke(this, "JumpOver", 1, false, 1);
    }

    public override void LaunchSkill(System.Enum type)
    {
        base.LaunchSkill(type);
        switch ((MonkeySkillType)type)
        {
            case MonkeySkillType.Banana:
                // A launch in any of the four blocking states is dropped without setting
                // _skillType, so no skill-over step follows it.
                if (!info.ContainsState(BossState.Falldown) && !info.ContainsState(BossState.BlackHoleFly) && !info.ContainsState(BossState.BlackHoleInset) && !info.ContainsState(BossState.Dizziness))
                {
                    SkillTime(type);
                    info.AnimationScript().SetTriggerAnimation("Fire Banana");
                }
                break;
            case MonkeySkillType.Jump:
                if (!info.ContainsState(BossState.Falldown) && !info.ContainsState(BossState.BlackHoleFly) && !info.ContainsState(BossState.BlackHoleInset) && !info.ContainsState(BossState.Dizziness))
                {
                    SkillTime(type);
                    info.AnimationScript().SetTriggerAnimation("Jump");
                    // The target is the ball's ground position brought to the monkey's current
                    // height. It is taken once at launch, so the jump does not follow a ball that
                    // moves afterwards.
                    Vector3 destination = Helper.ResetVector3Y(Singleton<GameManager>.main.ballInformation.GetGroundPosition(), transform.position.y);
                    deathJump.Jump(destination, () =>
                    {
                        jumpOverInvoke.RestartInvoke(1);
                    });
                }
                break;
            default:
                break;
        }
    }

    private void SkillTime(System.Enum type)
    {
        // Stops the normal attack and pathing, so the skill animation and the jump tween control
        // the boss's movement until SkillOver.
        info.BossAttackScript().InterruptAttack();
        info.AddState(BossState.Skill);
        ((BossMove)info.MoveScript()).CanFindball(false);
        info.MoveScript().GetAgent().ResetPath();
        _skillType = (MonkeySkillType)type;
    }

    private void JumpOver()
    {
        info.SkillOver();
        _skillType = MonkeySkillType.None;
        // Movement resumes only if no blocking state was added while the jump was in the air.
        if (!info.ContainsState(BossState.Falldown) && !info.ContainsState(BossState.BlackHoleFly) && !info.ContainsState(BossState.BlackHoleInset) && !info.ContainsState(BossState.Dizziness))
        {
            info.ResumeMove();
        }
    }

    public override void Died()
    {
        base.Died();
        // Each bullet despawns itself in Interrupt but stays in fireBananaList until the next
        // Init.
        deathJump.Interrupt();
        jumpOverInvoke.CancelInvoke();
        foreach (MonkeySkill_Attack_BananaBullet bullet in fireBananaList)
        {
            bullet.Interrupt();
        }
    }

    #region SKILL 1 FIRE BANANA BULLET
    private void FireBanana1()
    {
        // The right hand passes isLeftHand false and the left hand true, which mirrors the
        // bullet's curved path.
        CreateBananaBullet(rightHandFireBananaPosition.position, false);
    }

    private void FireBanana2()
    {
        CreateBananaBullet(leftHandFireBananaPosition.position, true);
    }

    /// <summary>
    /// Shared end step for the throw. The interruption handlers also use it when a throw is in
    /// progress.
    /// </summary>
    private void FireBananaAnimationOver()
    {
        info.SkillOver();
        _skillType = MonkeySkillType.None;
        if (!info.ContainsState(BossState.Falldown) && !info.ContainsState(BossState.BlackHoleFly) && !info.ContainsState(BossState.BlackHoleInset) && !info.ContainsState(BossState.Dizziness))
        {
            info.ResumeMove();
        }
    }

    private void CreateBananaBullet(Vector3 startPosition, bool isLeftHand)
    {
        // Pooled bullet; its Fire call registers it for pause and time-scale events.
        Transform effectObject = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BossSkillEffectPool).Spawn("MonkeySkill_Jump_BananaBullet", startPosition, Quaternion.identity);
        MonkeySkill_Attack_BananaBullet bullet = effectObject.GetComponent<MonkeySkill_Attack_BananaBullet>();
        // The bullet flies along the boss's current facing. The callback runs only when its flight
        // completes, not when it is interrupted.
        bullet.Fire(transform.forward, isLeftHand, () =>
        {
            fireBananaList.Remove(bullet);
        });
        fireBananaList.Add(bullet);
    }

    public override void Falldown()
    {
        base.Falldown();
        // A jump in progress is cancelled outright: the pending JumpOver is dropped and SkillOver
        // runs here without resuming movement.
        if (_skillType.Equals(MonkeySkillType.Jump))
        {
            jumpOverInvoke.CancelInvoke();
            info.SkillOver();
            _skillType = MonkeySkillType.None;
            deathJump.Interrupt();
        }
        else if (_skillType.Equals(MonkeySkillType.Banana))
        {
            // A throw ends through the shared end step, which skips ResumeMove while a blocking
            // state is present.
            FireBananaAnimationOver();
        }
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        deathJump.Pause(pause);
        // The jump tween and the pending JumpOver are paused together, so the delay between
        // landing and skill over keeps its remaining time.
        jumpOverInvoke.Pause(pause);
    }
    public override void Interrupt()
    {
        // Unlike Falldown, this leaves _skillType unchanged and does not call SkillOver.
        base.Interrupt();
        deathJump.Interrupt();
        jumpOverInvoke.CancelInvoke();
    }

    public override void BlackHoleEffect()
    {
        base.BlackHoleEffect();
        // Same unwinding as Falldown, here for the black hole effect.
        if (_skillType.Equals(MonkeySkillType.Jump))
        {
            jumpOverInvoke.CancelInvoke();
            info.SkillOver();
            _skillType = MonkeySkillType.None;
            deathJump.Interrupt();
        }
        else if (_skillType.Equals(MonkeySkillType.Banana))
        {
            FireBananaAnimationOver();
        }
    }

    public override void DizzinessOnGround()
    {
        base.DizzinessOnGround();
        // Same unwinding as Falldown, here for dizziness on the ground.
        if (_skillType.Equals(MonkeySkillType.Jump))
        {
            jumpOverInvoke.CancelInvoke();
            info.SkillOver();
            _skillType = MonkeySkillType.None;
            deathJump.Interrupt();
        }
        else if (_skillType.Equals(MonkeySkillType.Banana))
        {
            FireBananaAnimationOver();
        }
    }
    #endregion
}
