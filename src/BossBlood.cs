/*
 * Boss health component. Its IBoss hooks and Died are empty, and SetBlood clamps health, reports
 * damage and the health ratio, and starts death once when health reaches zero.
 */
using UnityEngine;

public abstract class BossBlood : EnemyBlood,IBoss
{
    public override void Died()
    {

    }

    public virtual void LaunchSkill(System.Enum type)
    {

    }

    public virtual void ResumeMove()
    {

    }

    public virtual void SkillOver()
    {

    }

    public override void SetBlood(int value)
    {
        currentBlood = Mathf.Clamp(currentBlood += value,0,maxiBlood);
        // Mathf.Sign(0) is 1, so a zero change is not reported as damage.
        if (Mathf.Sign(value) < 0)
        {
            Singleton<ScoreManager>.main.BossDamaged(-value);
            Singleton<GameManager>.main.DropEnemyBlood(info.enemyInfo.id, (float)currentBlood / maxiBlood);
            // The IsDied check keeps hits that land after health reaches zero from running death
            // again.
            if(currentBlood <= 0 && !info.IsDied())
            {
                info.AddState(BossState.Died);
                info.Died();
            }
        }
    }

    public virtual void Falldown()
    {

    }

    public virtual void FalldownOver()
    {

    }
}
