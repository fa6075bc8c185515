/*
 * Boss location component that shows itself on Init and keeps the minimap icon's visibility
 * matched to local display. Died is overridden empty, so the base death handling is skipped; the
 * skill and falldown hooks are left for subclasses.
 */
using UnityEngine;
using System;

public abstract class BossLocation : EnemyLocation, IBoss
{
    public GameObject miniMapIcon;

    public override void Init()
    {
        base.Init();
        SetLocalDisplay(true);
    }
    public override void Died()
    {
    }

    public virtual void LaunchSkill(Enum type)
    {

    }

    public virtual void ResumeMove()
    {

    }

    public virtual void SkillOver()
    {

    }

    public virtual void Falldown()
    {

    }

    public virtual void FalldownOver()
    {

    }

    public override void SetLocalDisplay(bool display)
    {
        base.SetLocalDisplay(display);
        miniMapIcon.SetActive(display);
    }
}
