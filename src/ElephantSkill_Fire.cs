/*
 * Fires one pooled bullet from firePosition at force times the flat direction to directionTarget.
 * A target 3 units right and 4 ahead with force 10 gives velocity (6, 0, 8).
 */
using UnityEngine;

public class ElephantSkill_Fire : MonoBehaviour
{
    public Transform firePosition;
    public Transform directionTarget;
    public float force;

    public void Fire()
    {
        var bullet = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BossSkillEffectPool).
                Spawn("ElephantSkill_FireBullet", firePosition.position, Quaternion.identity);
        var bulletScript = bullet.GetComponent<ElephantSkill_FireBullet>();
        bulletScript.Fire(force * Helper.ResetVector3Y(directionTarget.position - bullet.position, 0).normalized)
            ;
    }
}
