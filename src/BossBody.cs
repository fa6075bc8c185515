/*
 * Turns trigger contacts into boss reactions by collider tag. OnTriggerStay runs every physics
 * step of an overlap. For "Snow Ball" it picks the first matching case in a priority chain over
 * ball and boss states: invincible ball, dizzy boss, rejection, dash, and otherwise damage to the
 * ball. It also handles the black-hole, trail and "Forzon" contacts. OnTriggerEnter handles
 * one-shot contacts: dizziness, thorn and ice bullet. Colliders are turned off on Died and back on
 * in Init.
 */
using UnityEngine;

public abstract class BossBody : EnemyBody,IBoss
{
    private float lastCostBloodTime;
    /// <summary>
    /// Limits the "Ball Skill Forzon" damage to once per 0.1 s of overlap, so about ten hits per
    /// second.
    /// </summary>
    private float costBloodInterval = 0.1f;

    public virtual void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("Snow Ball"))
        {
            // When the boss is already down, an invincible ball skips this case and falls through
            // to the later checks.
            if (Singleton<BallState>.main.ContainState(BallStateType.Invincible) && !info.ContainsState(BossState.Falldown))
            {
                if (Singleton<BallState>.main.ContainState(BallStateType.Health))
                {
                    Singleton<HealthManager>.main.Health(20, true);
                }
                info.DizzinessInterrupt();
                (info as BossInformation).Falldown();
                info.BloodScript().SetBlood(-GameGrobal.invincibleCost);
                // The ball's invincibility is used up by this one hit.
                Singleton<GameManager>.main.ballInformation.ballEffect.RemoveInvincible();
            }
            else if (info.ContainsState(BossState.Dizziness))
            {
                info.DizzinessInterrupt();
                (info as BossInformation).Falldown();
                info.BloodScript().SetBlood(-GameGrobal.dizziCost);
            }
            else if (Singleton<BallState>.main.ContainState(BallStateType.Rejection))
            {
                (info as BossInformation).Falldown();
                Singleton<RejectionManager>.main.RejectionID(info.enemyInfo.id);
            }
            else if (Singleton<BallState>.main.ContainState(BallStateType.Dash))
            {
                Singleton<GameManager>.main.ShakePhoneAndCamera(new Camera[] { Camera.main }, 1, Vector3.one, Vector3.one, 0.05f, 100, 0.9f);
                (info as BossInformation).Falldown();
                info.BloodScript().SetBlood(-GameGrobal.dashCost);
            }
            else
            {
                // Only a boss that can act, and is not in a black-hole or dizzy state, hurts the
                // ball. Because this is OnTriggerStay, the -20 repeats each physics step of
                // contact.
                if ((info as BossInformation).CanAction() && !info.ContainsState(BossState.BlackHoleFly) && !info.ContainsState(BossState.BlackHoleInset) && !info.ContainsState(BossState.Dizziness))
                    Singleton<GameManager>.main.ballInformation.SetBlood(-20);
            }
        }
        else if (collider.tag.Equals("Ball Skill Balck Hole"))
        {
            // Returning here keeps EnterBlackHole and the inset effect from restarting on every
            // step the boss stays inside.
            if (info.ContainsState(BossState.BlackHoleInset))
            {
                return;
            }
            info.RemoveState(BossState.BlackHoleFly);
            info.AddState(BossState.BlackHoleInset);
            Singleton<BlackHoleManager>.main.EnterBlackHole(info);
            info.BlackHoleInsetEffect();
        }
        else if (collider.tag.Equals("Ball Skill Trail"))
        {
            // Expects a Trail component on the touching object. Its skill is interrupted on
            // contact.
            Trail trail = collider.gameObject.GetComponent<Trail>();
            trail.InterruptSkill();
            (info.BloodScript() as BossBlood).SetBlood(-GameGrobal.trailCost);
        }
        else if (collider.tag.Equals("Ball Skill Forzon"))
        {
            if(Time.time - lastCostBloodTime > costBloodInterval)
            {
                lastCostBloodTime = Time.time;
                (info.BloodScript() as BossBlood).SetBlood(-GameGrobal.frozonCost);
            }
        }
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {

        // Enter fires once per contact, and a boss that is already dizzy ignores it.
        if (collider.tag.Equals("Ball Skill Dizziness"))
        {
            if (info.ContainsState(BossState.Dizziness))
            {
                return;
            }
            info.Dizziness();
        }

        else if (collider .tag.Equals("Ball Skill Thorn"))
        {
            (info.BloodScript() as BossBlood).SetBlood(-GameGrobal.thornCost);
        }
        else if (collider.tag.Equals("Ball Skill Ice Bullet"))
        {
            // Expects an IceBullet component. The bullet is interrupted, then the cost is applied.
            IceBullet iceBullet = collider.gameObject.GetComponent<IceBullet>();
            iceBullet.InterruptSkill();
            (info.BloodScript() as BossBlood).SetBlood(-GameGrobal.iceBulletCost);
        }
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

    public override void Died()
    {
        SetColliderEnable(false);
    }

    public override void Init()
    {
        base.Init();
        SetColliderEnable(true);
    }
}
