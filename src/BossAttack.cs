/*
 * Base attack component for bosses. It caches the boss's BossInformation, registers with
 * GameManager's time events on Init, and provides CheckSkill<T>, which subclasses call to launch
 * skills configured in the boss's skill list. Timer skills count scaled time and re-arm at a reset
 * interval. Range skills fire depending on the ball's distance. The remaining virtual methods are
 * empty hooks for skill, falldown, black-hole and dizziness states.
 */
using UnityEngine;
using System;

public abstract class BossAttack : Enemy, IBoss
{
    public LayerMask ballLayer;

    protected BossInformation info;

    private Collider[] colliders;

    public float checkSkillRange = 40.0f;

    public virtual void Awake()
    {
        // CheckSkill reads info, so Awake must run before it.
        info = transform.GetComponent<BossInformation>();
    }

    public override void Init()
    {
        base.Init();
        // Registration lets Pause and SetTimeScale reach this component; RemoveTimeEvent undoes
        // it.
        Singleton<GameManager>.main.AddTimeEvent(this);
    }

    public override void Died()
    {

    }

    public virtual void Update()
    {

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

    public virtual void OnTriggerStay(Collider collider)
    {

    }

    protected void CheckSkill<T>()
    {
        // No skill starts while the boss is in any of these five states.
        if (info.ContainsState(BossState.Skill) || info.ContainsState(BossState.Falldown) ||
            info.ContainsState(BossState.BlackHoleFly) || info.ContainsState(BossState.BlackHoleInset) ||
            info.ContainsState(BossState.Dizziness))
        {
            return;
        }
        // T must be an enum whose member names match each skillType string. Otherwise Enum.Parse
        // throws.
        for (int i = 0; i < info.BossSkillScript().skillsDetail.Count; i++)
        {
            BossSkillDetail skillDetail = info.BossSkillScript().skillsDetail[i];
            if (skillDetail.launchType.Equals(BossSkillLaunchType.Timer))
            {
                // Only timer skills freeze while paused; range checks still run.
                if (isPause) continue;
                // Scaled time: at timeScale 0.5 and 60 fps, each frame adds about 0.0083 s.
                skillDetail.timerCounter += Time.deltaTime * timeScale;
                if (skillDetail.timerCounter > skillDetail.firstSkillTime)
                {
                    skillDetail.timerCounter = 0;
                    // After the first launch the interval becomes resetSkillTime. For example,
                    // with first = 10 and reset = 6, the skill fires at 10 s, 16 s, 22 s and so
                    // on.
                    skillDetail.firstSkillTime = skillDetail.resetSkillTime;
                    info.LaunchSkill((System.Enum)System.Enum.Parse(typeof(T), skillDetail.skillType));
                }
            }
            else if (skillDetail.launchType.Equals(BossSkillLaunchType.RangeIn))
            {
                // No timer applies here, so the skill may launch on every call while the ball is
                // within range, unless one of the blocking states above is set.
                if (InRange(skillDetail.range))
                {
                    info.LaunchSkill((System.Enum)System.Enum.Parse(typeof(T), skillDetail.skillType));
                }
            }
            else if (skillDetail.launchType.Equals(BossSkillLaunchType.RangeOut))
            {
                if (!InRange(skillDetail.range))
                {
                    info.LaunchSkill((System.Enum)System.Enum.Parse(typeof(T), skillDetail.skillType));
                }
            }
        }
    }

    public bool InRange(float range)
    {
        bool inRange = false;
        // The comparison is inclusive: a distance exactly equal to range counts as inside.
        if (Vector3.Distance(Singleton<GameManager>.main.ballInformation.transform.position, transform.position) <= range)
        {
            inRange = true;
        }
        return inRange;
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
    }

    public override void Interrupt()
    {

    }

    public override void SetTimeScale(float timeScale)
    {
        base.SetTimeScale(timeScale);
        // Keeps timeScale current for the timer advance in CheckSkill.
        this.timeScale = timeScale;
    }

    public void RemoveTimeEvent()
    {
        Singleton<GameManager>.main.RemoveTimeEvent(this);
    }

    #region 技能攻擊打斷

    public virtual void InterruptAttack()
    {

    }

    #endregion

    #region 魔獸黑洞技能

    public virtual void BlackHoleEffect()
    {

    }

    public virtual void BlackHoleInsetEffect()
    {

    }

    public virtual void BlackHoleDisapper()
    {

    }

    #endregion

    #region 暈眩狀態設置

    public virtual void Dizziness()
    {

    }

    public virtual void DizzinessInterrupt()
    {

    }

    public virtual void DizzinessOver()
    {

    }

    #endregion
}
