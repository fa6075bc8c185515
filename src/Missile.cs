/*
 * One small missile of BigMissile's volley. Init takes a target from MissileManager (a boss first,
 * else the nearest animal or egg that no other missile aims at) and the missile flies at it at speed
 * units a second in engine time. On reaching it, it deals GameGrobal.missileCost: an animal dies as by
 * a bomb once its blood is gone, a boss loses blood, an egg is eaten. A target that died meanwhile
 * takes nothing. Without a target it climbs until lifeTime has passed. Either way it frees its aim and
 * goes back to the ball skill effect pool.
 */
using UnityEngine;

public class Missile : BallSkill
{
    public float speed = 30f;
    public float lifeTime = 3f;

    private Transform target;
    private Vector3 targetPosition;
    private float flyTime;
    private bool flying;

    public override void Init()
    {
        base.Init();
        AddTimeEvent();
        flyTime = 0f;
        flying = true;
        target = Singleton<MissileManager>.main.GetTarget();
        if (target != null)
        {
            targetPosition = target.position;
        }
    }

    void Update()
    {
        if (!flying || _pause)
        {
            return;
        }
        flyTime += Time.deltaTime;
        float step = speed * Time.deltaTime;
        if (target == null)
        {
            transform.position += Vector3.up * step;
            if (flyTime >= lifeTime)
            {
                Despawn();
            }
            return;
        }
        if (target.gameObject.activeInHierarchy)
        {
            targetPosition = target.position;
        }
        Vector3 toTarget = targetPosition - transform.position;
        if (toTarget.magnitude <= step)
        {
            transform.position = targetPosition;
            Hit();
            return;
        }
        transform.position += toTarget.normalized * step;
        transform.rotation = Quaternion.LookRotation(toTarget);
    }

    void Hit()
    {
        if (target.gameObject.activeInHierarchy)
        {
            Egg egg = target.GetComponent<Egg>();
            EnemyInformation info = target.GetComponent<EnemyInformation>();
            if (egg != null)
            {
                egg.EatEgg(2);
            }
            else if (info != null && !info.IsDied())
            {
                NormalEnemyBlood normalBlood = info.BloodScript() as NormalEnemyBlood;
                if (normalBlood != null)
                {
                    normalBlood.SetBlood(-GameGrobal.missileCost, NormalEnemyDiedType.Boom, 1);
                }
                else
                {
                    info.BloodScript().SetBlood(-GameGrobal.missileCost);
                }
            }
        }
        Despawn();
    }

    void Despawn()
    {
        flying = false;
        if (target != null)
        {
            Singleton<MissileManager>.main.RemoveAimTarget(target);
            target = null;
        }
        RemoveTimeEvent();
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).Despawn(transform);
    }

    public override void Interrupt()
    {
        base.Interrupt();
        flying = false;
    }
}
