/*
 * Holds an enemy's health. Init copies the maximum from info.enemyInfo and refills current health
 * to that maximum, and subclasses define how SetBlood changes it.
 */
using UnityEngine;

// 敵人基本類型
public abstract class EnemyBlood : Enemy
{

    public int currentBlood;

    public int maxiBlood;

    protected EnemyInformation info;

    // 初始化
    protected virtual void Awake()
    {
        info = GetComponent<EnemyInformation>();
    }

    public override void Init()
    {
        base.Init();
        // Needs info from Awake and an enemyInfo already assigned, or Init throws.
        maxiBlood = info.enemyInfo.maxiBlood;
        currentBlood = maxiBlood;
    }

    public abstract void SetBlood(int value);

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
    }
 
}
