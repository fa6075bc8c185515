/*
 * Runs a pooled particle effect for a ball skill. Init restarts the animators at their Awake
 * speeds and schedules DespawnParticle, which returns the object to the pool passed to Init. Pause
 * freezes or resumes particles, animators and the pending despawn together. Interrupt pauses the
 * particles, disables the animators and cancels the despawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallSkillParticle : BallSkill
{
    public Animator[] ballSkillParticleAnimator;

    public List<ParticleSystem> particleList = new List<ParticleSystem>();
    private GamePoolManager.PoolType poolType;
    /// <summary>
    /// Holds each animator's speed at the moment of pausing, indexed like
    /// ballSkillParticleAnimator, so that resuming puts that speed back.
    /// </summary>
    protected float[] ballSkillAnimatorSpeed;
    /// <summary>
    /// Holds the speeds read in Awake, so Init can undo any speed change left over from an earlier
    /// use of this pooled object.
    /// </summary>
    private float[] ballSkillAnimatorOriginalSpeed;
    private DoInvoke despawnParticleInvoke;

    protected override void Awake()
    {
        base.Awake();

        // Collected only once, so this list is not refreshed on later uses.
        particleList.AddRange(Helper.GetAllChildComponent<ParticleSystem>(transform));
        ballSkillAnimatorSpeed = new float[ballSkillParticleAnimator.Length];
        ballSkillAnimatorOriginalSpeed = new float[ballSkillParticleAnimator.Length];

        for (int i = 0; i < ballSkillParticleAnimator.Length; i++)
        {
            ballSkillAnimatorOriginalSpeed[i] = ballSkillParticleAnimator[i].speed;
        }
    }

    public virtual void Init(GamePoolManager.PoolType poolType, float despawnParticleTime)
    {
        base.Init();
        AddTimeEvent();
        this.poolType = poolType;
        // Each Init creates a new scheduled call that names DespawnParticle by string and waits
        // despawnParticleTime.
        despawnParticleInvoke = new DoInvoke(this, "DespawnParticle", despawnParticleTime, true);

        // An earlier use may have disabled the animators through Interrupt or slowed them through
        // Pause, so both are reset here.
        for (int i = 0; i < ballSkillParticleAnimator.Length; i++)
        {
            ballSkillParticleAnimator[i].enabled = true;
            ballSkillParticleAnimator[i].speed = ballSkillAnimatorOriginalSpeed[i];
        }
    }

    protected virtual void DespawnParticle()
    {
        RemoveTimeEvent();
        Singleton<GamePoolManager>.main.GetPool(poolType).Despawn(transform);
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        despawnParticleInvoke.Pause(pause);

        foreach (ParticleSystem item in particleList)
        {
            if (pause)
            {
                item.Pause();
            }
            else
            {
                item.Play();
            }
        }

        for (int i = 0; i < ballSkillParticleAnimator.Length; i++)
        {
            if (pause)
            {
                // The running speed is saved before it is replaced with a tiny nonzero value.
                ballSkillAnimatorSpeed[i] = ballSkillParticleAnimator[i].speed;
                ballSkillParticleAnimator[i].speed = 1e-06f;
            }
            else
            {
                ballSkillParticleAnimator[i].speed = ballSkillAnimatorSpeed[i];
            }
        }
    }

    public override void Interrupt()
    {
        base.Interrupt();
        RemoveTimeEvent();
        despawnParticleInvoke.CancelInvoke(false);

        foreach (ParticleSystem item in particleList)
        {
            item.Pause();
        }

        foreach (Animator item in ballSkillParticleAnimator)
        {
            item.enabled = false;
        }
    }
}
