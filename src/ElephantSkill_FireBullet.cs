/*
 * Pooled fire bullet: Fire registers it as a time event, sets its rigidbody velocity and restarts
 * the despawnSelf invoker, whose DespawnSelf unregisters the bullet and returns it to the pool.
 * Pause and SetTimeScale rewrite the velocity from the stored launch velocity. Each trigger step
 * touching the snow ball takes 20 from the ball's blood.
 */
using UnityEngine;

public class ElephantSkill_FireBullet : BulletEvent, DoTimeEvent {
    Rigidbody _rigidbody;
    DoInvoke despawnSelf;
    Vector3 velocity;

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
        despawnSelf = new DoInvoke(this, "DespawnSelf", 5f, false, 1f);
    }

    public override void HitBall()
    {
        base.HitBall();
        Singleton<GameManager>.main.ballInformation.SetBlood(-20, string.Empty);
    }

    public void Fire(Vector3 velocity)
    {
        Singleton<GameManager>.main.AddTimeEvent<ElephantSkill_FireBullet>(this);
        this.velocity = velocity;
        _rigidbody.velocity = velocity;
        despawnSelf.RestartInvoke(1f);
    }

    public void Interrupt()
    {
        _rigidbody.velocity = Vector3.zero;
    }

    public void Pause(bool pause)
    {
        _rigidbody.velocity = pause ? Vector3.zero : this.velocity;
    }

    public void SetTimeScale(float timeScale)
    {
        _rigidbody.velocity = velocity * timeScale;
    }

    void DespawnSelf()
    {
        Singleton<GameManager>.main.RemoveTimeEvent<ElephantSkill_FireBullet>(this);
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BossSkillEffectPool).Despawn(transform);
    }
}
