/*
 * Data for one boss skill trigger. The timer constructor sets the first and reset times and the
 * range constructor sets a range; fields the chosen constructor skips stay zero, and timerCounter
 * starts at zero either way. Being serializable, it can appear in a serialized list.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BossSkillDetail
{

    public BossSkillLaunchType launchType;
    public string skillType;
    public float firstSkillTime;
    public float resetSkillTime;
    public float range;
    public float timerCounter;

    public BossSkillDetail(BossSkillLaunchType launchType, string skillType,
        float firstSkillTime, float resetSkillTime)
    {
        this.launchType = launchType;
        this.skillType = skillType;
        this.firstSkillTime = firstSkillTime;
        this.resetSkillTime = resetSkillTime;
        this.timerCounter = 0f;

    }
    public BossSkillDetail(BossSkillLaunchType launchType, string skillType,
        float range)
    {
        this.launchType = launchType;
        this.skillType = skillType;
        this.range = range;
        this.timerCounter = 0f;
    }
}
