/*
 * Base for boss skill scripts: it caches the owner's BossInformation in Awake, holds the skill
 * list that subclasses fill, and tracks pause and time scale for the time-event interface. Init
 * resets pause and scale, Died empties the list, and the other hooks are empty for subclasses to
 * override.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BossSkill : MonoBehaviour, DoTimeEvent, IBoss
{
    protected BossInformation info;
    /// <summary>
    /// Filled by subclasses; Died and BossMove.Interrupt both empty it.
    /// </summary>
    public List<BossSkillDetail> skillsDetail = new List<BossSkillDetail>();
    protected bool isPause;
    protected float timeScale;

    public virtual void Awake()
    {
        info = GetComponent<BossInformation>();
    }

    public virtual void Update()
    {

    }

    public virtual void Died()
    {
        skillsDetail.Clear();
    }

    public virtual void Init()
    {
        isPause = false;
        timeScale = 1f;
    }

    public virtual void LaunchSkill(System.Enum type)
    {

    }

    public virtual void SkillOver()
    {

    }

    public virtual void ResumeMove()
    {

    }
    public virtual void Falldown()
    {

    }
    public virtual void FalldownOver()
    {

    }
    public virtual void Pause(bool pause)
    {
        isPause = pause;
    }
    public virtual void Interrupt()
    {

    }

    public virtual void SetTimeScale(float timeScale)
    {
        this.timeScale = timeScale;
    }

    public virtual void BlackHoleEffect()
    {

    }

    public virtual void BlackHoleInsetEffect()
    {

    }

    public virtual void BlackHoleDisapper()
    {

    }

    public virtual void Dizziness()
    {

    }

    public virtual void DizzinessOnGround()
    {

    }

    public virtual void DizzinessInterrupt()
    {

    }

    public virtual void DizzinessOver()
    {

    }
}
