/*
 * Collision rules for a normal enemy's body. OnTriggerStay handles contact with the ball and with
 * skills that hold an enemy, such as tornadoes, the black hole and the trail. OnTriggerEnter
 * handles one-shot skill hits, and most hits become damage through NormalEnemyBlood.SetBlood with
 * a death type. A thunder hit adds the Thunder state and schedules ThunderDied half a second
 * later; that call deals the thunder damage once and stops every Thunder kept in thunderList. Init
 * resets this state and Died shuts it down.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NormalEnemyBody : EnemyBody
{
    /// <summary>
    /// Thunder links touching this enemy, kept free of duplicates by AddThunder and cleared only in
    /// Init.
    /// </summary>
    public List<Thunder> thunderList;
    public override void Died()
    {
        // CancelInvoke drops any pending call, so the thunder damage is applied here once, right
        // away, and the disabled collider stops further trigger calls.
        SetColliderEnable(false);
        CancelInvoke("ThunderDied");
        ThunderDied();
    }
    public override void Init()
    {
        base.Init();
        thunderList.Clear();
        SetColliderEnable(true);
        // A kinematic rigidbody is not moved by physics forces.
        _rigidbody.isKinematic = true;
    }

    /// <summary>
    /// OnTriggerStay runs on every physics step of overlap, so the per-call costs here, such as the
    /// trail's 10 and the ball's 20, repeat as long as contact lasts unless a state change ends it.
    /// </summary>
    void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("Snow Ball"))
        {
            if (info.IsDied())
                return;
            // The ball kills a frozen enemy outright: -1000 with the Freeze death type and times
            // 2.
            if (info.ContainsState(NormalEnemyState.Freeze))
            {
                info.MoveScript().FreezePosition(false);
                ((NormalEnemyBlood)info.BloodScript()).SetBlood(-1000, NormalEnemyDiedType.Freeze, 2);
            }
            else
            {
                // The branches are tried in order and the first match wins. An invincible or
                // dashing ball knocks the enemy away even when it is dazed, and the ball is hurt
                // only when none of the earlier cases apply.
                if (Singleton<BallState>.main.ContainState(BallStateType.Invincible))
                {
                    if (Singleton<BallState>.main.ContainState(BallStateType.Health))
                    {
                        Singleton<HealthManager>.main.Health(1, false);
                    }
                    Singleton<GameManager>.main.ShakePhoneAndCamera(new[] { Camera.main }, 1, Vector3.one, Vector3.one, 0.05f, 100, 0.9f);
                    ((NormalEnemyInformation)info).AddTailing();
                    ((NormalEnemyEffect)info.EffectScript()).Fly(collider.transform.position);
                }
                else if (Singleton<BallState>.main.ContainState(BallStateType.Dash))
                {
                    Singleton<GameManager>.main.ShakePhoneAndCamera(new[] { Camera.main }, 1, Vector3.one, Vector3.one, 0.05f, 100, 0.9f);
                    ((NormalEnemyInformation)info).AddTailing();
                    ((NormalEnemyEffect)info.EffectScript()).Fly(collider.transform.position);
                }
                else if (info.ContainsState(NormalEnemyState.Dizziness))
                {
                    // A dazed enemy loses its daze and takes GameGrobal.dizziCost.
                    info.DizzinessInterrupt();
                    ((NormalEnemyBlood)info.BloodScript()).SetBlood(-GameGrobal.dizziCost, NormalEnemyDiedType.Normal, 1);
                }
                else if (Singleton<BallState>.main.ContainState(BallStateType.Rejection))
                {
                    Singleton<RejectionManager>.main.RejectionID(info.enemyInfo.id);
                }
                else if (info.IsStartAction()&&!info.ContainsState(NormalEnemyState.BlackHoleFly))
                {
                    Singleton<GameManager>.main.ballInformation.SetBlood(-20, string.Empty);
                    // During the guide, this hit advances the guide from step 41.
                    if (GameGrobal.isGuide && Singleton<GameManager>.main._guideIndex == 41)
                    {
                        Singleton<GameManager>.main.NextGuide();
                    }
                }
            }
        }
        else if (collider.tag.Equals("Ball Skill Torando"))
        {
            // The Tornado state lets the enemy enter only once; turning off its collider and agent
            // hands it over to the tornado manager.
            if (info.ContainsState(NormalEnemyState.Tornado))
                return;
            info.AddState(NormalEnemyState.Tornado);
            Singleton<TornadoManager>.main.EnterTornado((NormalEnemyInformation)info);
            info.EffectScript().TornadoEffect(collider.transform);
            info.AnimationScript().SetEnabled(false);
            SetColliderEnable(false);
            ((NormalEnemyMove)info.MoveScript()).StopMove();
            info.MoveScript().SetAgentEnable(false);
        }
        else if (collider.tag.Equals("Ball Skill MultiTorando"))
        {
            // Same handover as the single tornado, here to the multiple tornado manager.
            if (info.ContainsState(NormalEnemyState.Tornado))
                return;
            info.AddState(NormalEnemyState.Tornado);
            Singleton<MultipleTornadoManager>.main.EnterTornado((NormalEnemyInformation)info);
            info.EffectScript().TornadoEffect(collider.transform);
            info.AnimationScript().SetEnabled(false);
            SetColliderEnable(false);
            ((NormalEnemyMove)info.MoveScript()).StopMove();
            info.MoveScript().SetAgentEnable(false);
        }
        else if(collider.tag.Equals("Ball Skill Balck Hole"))
        {
            // Entering the hole replaces BlackHoleFly with BlackHoleInset, which also makes
            // NormalEnemyBlood ignore later damage.
            if (info.ContainsState(NormalEnemyState.BlackHoleInset))
                return;
            info.RemoveState(NormalEnemyState.BlackHoleFly);
            info.AddState(NormalEnemyState.BlackHoleInset);
            Singleton<BlackHoleManager>.main.EnterBlackHole(info);
            info.BlackHoleInsetEffect();
        }
        else if(collider.tag.Equals("Ball Skill Trail"))
        {
            ((NormalEnemyBlood)info.BloodScript()).SetBlood(-10, NormalEnemyDiedType.Normal, 1);
        }
    }
    protected virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Ball Skill Dizziness"))
        {
            // An enemy that is already dazed ignores further daze hits.
            if (info.ContainsState(NormalEnemyState.Dizziness))
                return;
            info.Dizziness();
        }
        else if (collider.tag.Equals("Ball Skill Thunder"))
        {
            ThunderCheckBall thunderCheckBall = collider.gameObject.GetComponent<ThunderCheckBall>();
            // An enemy is hit at most once while it holds Thunder, and never by the link whose
            // target it already is.
            if (!info.ContainsState(NormalEnemyState.Thunder) && !thunderCheckBall.thunderTarget.Equals(transform))
            {
                info.AddState(NormalEnemyState.Thunder);
                // ReduceTims runs before thunderRemainUseTimes is read, so AddThunder receives the
                // count left after that call; its last argument says whether more than one use
                // remains.
                thunderCheckBall.ReduceTims();
                AddThunder(Singleton<ThunderManager>.main.AddThunder(thunderCheckBall.thunderTarget, transform, thunderCheckBall.thunderRemainUseTimes, thunderCheckBall.thunderRemainUseTimes > 1));
                Invoke("ThunderDied", 0.5f);
            }
        }
        else if (collider.tag.Equals("Ball Skill Virus"))
        {
            ((NormalEnemyBlood)info.BloodScript()).SetBlood(-GameGrobal.virusCost, NormalEnemyDiedType.Virus, 1);
        }
        else if (collider.tag.Equals("Ball Skill Thorn"))
        {
            ((NormalEnemyBlood)info.BloodScript()).SetBlood(-GameGrobal.thornCost, NormalEnemyDiedType.Normal, 1);
        }
        else if (collider.tag.Equals("Ball Skill Ice Bullet"))
        {
            // The ice bullet is stopped before the damage is applied.
            IceBullet iceBullet= collider.gameObject.GetComponent<IceBullet>();
            iceBullet.InterruptSkill();
            ((NormalEnemyBlood)info.BloodScript()).SetBlood(-GameGrobal.iceBulletCost, NormalEnemyDiedType.Normal, 1);
        }
        else if (collider.tag.Equals("Ball Skill Forzon"))
        {
            ((NormalEnemyBlood)info.BloodScript()).SetBlood(-GameGrobal.frozonCost, NormalEnemyDiedType.Normal, 1);
        }
    }

    private void AddThunder(Thunder thunderScript)
    {
        if (!thunderList.Contains(thunderScript))
            thunderList.Add(thunderScript);
    }

    /// <summary>
    /// Public entry that registers a given link and schedules the same delayed thunder damage.
    /// </summary>
    public void ThunderDied(Thunder thunderScript)
    {
        AddThunder(thunderScript);
        Invoke("ThunderDied", 0.5f);
    }

    private void ThunderDied()
    {
        // Only the first scheduled call after Thunder was added deals damage; later calls find the
        // state removed and do nothing.
        if (info.ContainsState(NormalEnemyState.Thunder))
        {
            info.RemoveState(NormalEnemyState.Thunder);
            ((NormalEnemyBlood)info.BloodScript()).SetBlood(-GameGrobal.thunderCost, NormalEnemyDiedType.Normal, 1);
            // Every link in the list is stopped, but the list itself is kept until Init.
            thunderList.ForEach((thunderScirpt) =>
            {
                thunderScirpt.InterruptSkill();
            });
        }
    }
}
