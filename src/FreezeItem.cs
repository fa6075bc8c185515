/*
 * Freeze skill. On enable it slows time to 0.1 and shows a charge-up particle that follows the
 * ball along with this item. The delayed BeforeParticleOver call then restores time and starts
 * growth, and every enemy, boss or egg the item touches is frozen. When growth ends, it starts the
 * next skill cooldown after freezeTime and despawns.
 */
using UnityEngine;

public class FreezeItem : BallSkillSizeChangeBall
{
    Transform particle;
    Transform beforeParticle;
    Transform _transform;
    DoInvoke beforeParticleOverInvoke;

    protected override void Awake()
    {
        base.Awake();
        _transform = transform;
        // Built once per instance and re-armed on each enable.
        beforeParticleOverInvoke = new DoInvoke(this, "BeforeParticleOver", 1.5f, false);
    }

    protected override void OnEnable ()
    {
        base.OnEnable ();
        AddTimeEvent();
        Singleton<SoundManager>.main.PlaySoundCover("freezePre");
        // Must be matched by exactly one PopTimeScale: BeforeParticleOver does it normally, and
        // Interrupt does it if that call never ran.
        Singleton<GameManager>.main.PushTimeScale (0.1f, true);

        beforeParticle = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).Spawn ("Larger", Singleton<GameManager>.main.ballInformation.GetPosition (), Quaternion.identity);
        BallSkillParticle beforeParticleScript = beforeParticle.GetComponent<BallSkillParticle>();
        beforeParticleScript.Init(GamePoolManager.PoolType.BallSkillEffectPool, 3f);

        beforeParticleOverInvoke.RestartInvoke(1f);
    }

    void Update()
    {
        // Following stops once the charge-up particle's object is inactive, so the item then grows
        // where it was left.
        if(beforeParticle.gameObject.activeSelf)
        {
            beforeParticle.position = Singleton<GameManager>.main.ballInformation.GetPosition();
            _transform.position = Singleton<GameManager>.main.ballInformation.GetPosition();
        }
    }

    void BeforeParticleOver()
    {
        // Growth starts only here, after the charge-up, not in OnEnable as in the other
        // size-change items.
        SizeUp();
        Singleton<SoundManager>.main.PlaySoundCover("freezeStart");
        Singleton<GameManager>.main.ShortShakePhoneAndCamera();
		Singleton<GameManager>.main.PopTimeScale (true);
        particle = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Spawn ("Frozen", transform.position, Quaternion.identity);
        BallSkillParticle afterParticle = particle.GetComponent<BallSkillParticle>();
        afterParticle.Init(GamePoolManager.PoolType.ParticlePool, 4f);
    }

    public override void ScaleUpOver()
    {
        //disable size up, 停止體會範圍攻擊，消除物件。
        base.ScaleUpOver();
        RemoveTimeEvent();
        // Both the new pick and the button cooldowns wait freezeTime.
        Singleton<BallSkillManager>.main.StartCooling(true, GameGrobal.freezeTime);
        Singleton<GamePoolManager>.main.GetPool(poolType).Despawn(transform,0.1f);
    }

    public override void OnTriggerEnter(Collider collider)
    {
        base.OnTriggerEnter(collider);
        if (collider.tag.Equals("Normal_Enemy")||collider.tag.Equals("Boss"))
        {
            EnemyInformation enemyScript = collider.GetComponent<EnemyInformation>();
            enemyScript.EffectScript().Freeze();
        } else if (collider.tag.Equals("ChickenEgg"))
        {
            Egg egg = collider.GetComponent<Egg>();
            egg.Freeze();
        }
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        // Pausing also holds the pending BeforeParticleOver call, which Interrupt checks through
        // isPause.
        beforeParticleOverInvoke.Pause(pause);
    }

    public override void Interrupt()
    {
        base.Interrupt();
        // Interrupted before BeforeParticleOver: the time scale pushed in OnEnable is still on.
        if (IsInvoking("BeforeParticleOver") || beforeParticleOverInvoke.isPause)
            Singleton<GameManager>.main.PopTimeScale(true);
        beforeParticleOverInvoke.CancelInvoke(false);
    }
}
