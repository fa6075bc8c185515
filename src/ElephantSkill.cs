/*
 * Elephant skill logic with two timed skills, Fire and Dash, whose entries Init appends to the
 * shared skill list. LaunchSkill refuses either skill while the boss is fallen down; otherwise
 * SkillTime interrupts the normal attack, records skillType and adds the Skill state. Fire stops
 * the boss facing the ball, with Fire and FireOver shooting and finishing. Dash raises the agent
 * speed until dashOverInvoke calls DashOver. Falldown, black hole and dizziness on the ground cut
 * short whichever skill is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ElephantSkill : BossSkill
{
    public ElephantSkill_Fire fireScript;
    public float force;
    public enum ElephantSkillType {None, Dash, Fire }
    
    public GameObject dashParticle;
    List<ParticleSystem> dashParticleList = new List<ParticleSystem>();

    float dashContinueTime = 7f;
    /// <summary>
    /// None when no skill is running; Died and the cancel paths read it to know what to undo.
    /// </summary>
    public ElephantSkillType skillType;
    DoInvoke dashOverInvoke;

    public override void Awake()
    {
        base.Awake();
        // Caches the ParticleSystems under the dash object once, so that emission, pause and
        // playback speed can be set on all of them.
        dashParticleList.AddRange(
            Helper.GetAllChildComponent<ParticleSystem>(dashParticle.transform, false));
    }

    public override void Init()
    {
        base.Init();
        // Fire's entry uses 5 and 15 and Dash's uses 10 and 25 as first and reset times. Init
        // appends these entries, and Died or BossMove.Interrupt empties the list.
        skillsDetail.Add(new BossSkillDetail(BossSkillLaunchType.Timer, ElephantSkillType.Fire.ToString(),
            5, 15));
        skillsDetail.Add(new BossSkillDetail(BossSkillLaunchType.Timer, ElephantSkillType.Dash.ToString(),
            10, 25));
        dashOverInvoke = new DoInvoke(this, "DashOver", dashContinueTime, false, 1f);
    }
    public override void Died()
    {
        base.Died();
        if (skillType.Equals(ElephantSkillType.Dash))
        {
            SetDashParticleActive(false);
        }
    }
    public override void LaunchSkill(Enum type)
    {
        base.LaunchSkill(type);
        switch ((ElephantSkillType)type)
        {
            case ElephantSkillType.Fire:
                {
                    // A fallen-down boss ignores the launch, so no Skill state is added.
                    if (info.ContainsState(BossState.Falldown))
                    {
                        break;
                    }
                    SkillTime(type);
                    info.AnimationScript().SetTriggerAnimation("Fire");
                    info.AnimationScript().SetBoolAnimation("FireBool", true);
                    (info.MoveScript() as BossMove).CanFindball(false);
                    // With chasing off, clearing the path and freezing position and rotation keep
                    // the boss still through the fire animation.
                    info.MoveScript().GetAgent().ResetPath();
                    info.MoveScript().FreezePosition(true);
                    info.MoveScript().FreezeRotation(true);
                    // Faces the ball's ground position with its y replaced by the boss's own
                    // height, so the turn stays horizontal.
                    transform.LookAt(Helper.ResetVector3Y(Singleton<GameManager>.main.ballInformation.GetGroundPosition(), transform.position.y));
                    break;
                }
            case ElephantSkillType.Dash:
                {
                    if (info.ContainsState(BossState.Falldown))
                    {
                        break;
                    }
                    SkillTime(type);
                    info.AnimationScript().SetBoolAnimation("Dash", true);
                    info.AnimationScript().SetTriggerAnimation("Dash Trigger");
                    // Only the agent speed changes here; the walk and run fields are left as they
                    // are, and DashOver puts the run or walk speed back.
                    info.MoveScript().SetAgentSpeed((info as ElephantInformation).dashSpeed);
                    SetDashParticleActive(true);
                    dashOverInvoke.RestartInvoke(1f);
                    break;
                }
        }
    }

    /// <summary>
    /// Shared start of each launch: cancels any ongoing normal attack, records the skill type and
    /// adds the Skill state that SkillOver later removes.
    /// </summary>
    void SkillTime(Enum type)
    {
        info.BossAttackScript().InterruptAttack();
        skillType = (ElephantSkillType)type;
        info.AddState(BossState.Skill);
    }

    /// <summary>
    /// Ends a dash by turning off particles and animation, resuming chasing, closing the skill,
    /// restoring the normal speed fields and reapplying run or walk speed to the agent.
    /// </summary>
    void DashOver()
    {
        SetDashParticleActive(false);
        info.AnimationScript().SetBoolAnimation("Dash", false);
        info.ResumeMove();
        info.SkillOver();
        info.SetDefaultSpeed();
        // _isRunState must already hold a value from SetRunState, or reading Value throws
        // InvalidOperationException. For example, with runSpeed 5, walkSpeed 2.5 and a last state
        // of run, the agent gets 5.
        info.MoveScript().SetAgentSpeed((info.MoveScript() as BossMoveNormalAttack)._isRunState.Value
      ? info.runSpeed : info.walkSpeed);
        skillType = ElephantSkillType.None;
    }

    void Fire()
    {
        if (info.ContainsState(BossState.Falldown))
        {
            return;
        }
        fireScript.Fire();
    }

    void FireOver()
    {
        info.MoveScript().FreezeRotation(false);
        info.MoveScript().FreezePosition(false);
        info.SkillOver();
        info.ResumeMove();
        skillType = ElephantSkillType.None;
    }

    
    public ElephantSkillType CurrentSkillType()
    {
        return skillType;
    }
    void SetDashParticleActive(bool active)
    {
        if (active)
        {
            // Turning the dash object off and on gives it a fresh activation before emission is
            // enabled on each cached particle system.
            dashParticle.SetActive(false);
            dashParticle.SetActive(true);
        }
        SetParticleEnableMission(dashParticleList, active);
    }

    void SetParticleEnableMission(List<ParticleSystem> list, bool enable)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].enableEmission = enable;
        }
    }

    public override void Falldown()
    {
        base.Falldown();
        // A fire in progress only needs its animation flag cleared and the skill closed, since
        // BossMove.Falldown freezes the boss anyway. A dash has its pending invoke cancelled and
        // then runs the full DashOver.
        if (skillType.Equals(ElephantSkillType.Fire))
        {
            info.AnimationScript().SetBoolAnimation("FireBool", false);
            info.SkillOver();
            skillType = ElephantSkillType.None;
        }
        else if (skillType.Equals(ElephantSkillType.Dash))
        {
            dashOverInvoke.CancelInvoke(false);
            DashOver();
        }
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        foreach (var particle in dashParticleList)
        {
            if (pause)
            {
                particle.Pause();
            }
            else
            {
                particle.Play();
            }
        }
        dashOverInvoke.Pause(pause);
    }

    public override void Interrupt()
    {
        base.Interrupt();
        dashOverInvoke.CancelInvoke(false);
        foreach (var particle in dashParticleList)
        {
            particle.Pause();
        }
    }

    public override void SetTimeScale(float timeScale)
    {
        base.SetTimeScale(timeScale);
        dashParticleList.ForEach(ps => ps.playbackSpeed = timeScale);
    }
    public override void BlackHoleEffect()
    {
        base.BlackHoleEffect();
        if (skillType.Equals(ElephantSkillType.Fire))
        {
            info.AnimationScript().SetBoolAnimation("FireBool", false);
            info.SkillOver();
            skillType = ElephantSkillType.None;
        }
        else if (skillType.Equals(ElephantSkillType.Dash))
        {
            // Same as DashOver but without ResumeMove, since BossMove restores chasing itself once
            // the boss lands after the black hole.
            dashOverInvoke.CancelInvoke(false);
            SetDashParticleActive(false);
            info.AnimationScript().SetBoolAnimation("Dash", false);
            info.SkillOver();
            info.SetDefaultSpeed();
            info.MoveScript().SetAgentSpeed((info.MoveScript() as BossMoveNormalAttack)._isRunState.Value
      ? info.runSpeed : info.walkSpeed);
            skillType = ElephantSkillType.None;
        }
    }
    public override void DizzinessOnGround()
    {
        base.DizzinessOnGround();
        if (skillType.Equals(ElephantSkillType.Fire))
        {
            info.AnimationScript().SetBoolAnimation("FireBool", false);
            info.SkillOver();
            skillType = ElephantSkillType.None;
        }
        else if (skillType.Equals(ElephantSkillType.Dash))
        {
            // The dash ends without ResumeMove; BossMove.DizzinessOver turns chasing back on.
            dashOverInvoke.CancelInvoke(false);
            SetDashParticleActive(false);
            info.AnimationScript().SetBoolAnimation("Dash", false);
            info.SkillOver();
            info.SetDefaultSpeed();
            info.MoveScript().SetAgentSpeed((info.MoveScript() as BossMoveNormalAttack)._isRunState.Value
      ? info.runSpeed : info.walkSpeed);
            skillType = ElephantSkillType.None;
        }
    }
}
