/*
 * A spinning banana projectile. It costs the ball 20 health on contact and returns to the boss
 * effect pool when it hits road, rock or a wall.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonkeySkill_DeathJumpBanana : BulletEvent
{
    void OnEnable()
    {
        StartCoroutine("Rotate");
        transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
    }
    void OnDisable()
    {
        StopCoroutine("Rotate");
    }
    /// <summary>
    /// Turns 20 degrees about the local Y axis every GameGrobal.deltaTime seconds, starting from
    /// the 90-degree X tilt set in OnEnable.
    /// </summary>
    IEnumerator Rotate()
    {
        while (true)
        {
            transform.Rotate(0, 20, 0, Space.Self);
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }

    public override void HitBall()
    {
        base.HitBall();
        Singleton<GameManager>.main.ballInformation.SetBlood(-20, string.Empty);
    }

    public override void HitRoad()
    {
        base.HitRoad();
        DespawnSelf();
    }

    public override void HitRock()
    {
        base.HitRock();
        DespawnSelf();
    }

    public override void HitWall()
    {
        base.HitWall();
        DespawnSelf();
    }

    private void DespawnSelf()
    {
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BossSkillEffectPool).Despawn(transform);
    }
}
