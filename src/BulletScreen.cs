/*
 * Fires a fan of pooled bullets toward a target. Create aims at the target, and InitDirection
 * builds fireNumb rotations spread evenly over fireMaxiAngle about the up axis. CreateBullet turns
 * this object to each rotation in turn, spawns a bullet, pushes it forward and schedules its
 * despawn after 5 seconds. At the end the object faces the target again.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletScreen : MonoBehaviour
{
    public float fireMaxiAngle;
    public int fireNumb;
    public float force;
    public float distanceForCenter;
    public string bulletName;

    protected List<Quaternion> fireDirection = new List<Quaternion>();

    private float _angle;
    private Vector3 _originalDirection;

    public void Create(Vector3 targetPosition)
    {
        _originalDirection = targetPosition - transform.position;
        InitDirection(_originalDirection);

        for (int i = 0; i < fireNumb; i++)
        {
            CreateBullet(i);
        }

        transform.rotation = Quaternion.LookRotation(_originalDirection);
    }

    protected void CreateBullet(int directionIndex)
    {
        transform.rotation = fireDirection[directionIndex];
        Transform bullet = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BossSkillEffectPool).Spawn(bulletName);
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BossSkillEffectPool).Despawn(bullet, 5f);
        bullet.position = transform.position.GetVectorPosition(transform.forward, distanceForCenter);
        Rigidbody bulletRigidbody = bullet.GetComponent<Rigidbody>();
        // Clears any velocity the pooled bullet kept from an earlier use before the new force is
        // applied.
        bulletRigidbody.velocity = Vector3.zero;
        bulletRigidbody.AddForce(transform.forward * force);
        Debug.DrawRay(transform.position, transform.forward * 10, Color.red, 0.1f);
    }

    protected void InitDirection(Vector3 initDirection)
    {
        transform.rotation = Quaternion.LookRotation(initDirection);
        // Example: fireMaxiAngle 60 and fireNumb 5 give steps of 15, so bullets leave at -30, -15,
        // 0, 15 and 30 degrees.
        _angle = fireMaxiAngle / (fireNumb - 1);
        fireDirection.Clear();
        fireDirection.Add(transform.rotation * Quaternion.AngleAxis(-fireMaxiAngle / 2, Vector3.up));

        for (int i = 1; i < fireNumb; i++)
        {
            fireDirection.Add(fireDirection[i - 1] * Quaternion.AngleAxis(_angle, Vector3.up));
        }
    }
}
