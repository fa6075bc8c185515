/*
 * Base for enemy visual effects. Freeze is abstract, and tornado, black-hole and dizziness hooks
 * are virtual. It implements the virus effect: a virus particle is spawned as a child of the enemy
 * and a DoInvoke is scheduled to run VirusExplosion. If the enemy is still alive when that runs,
 * the particle is despawned and VirusManager creates a boom. Died also despawns a remaining
 * particle.
 */
using UnityEngine;
using DG.Tweening;

public abstract class EnemyEffect : Enemy
{
    public Renderer[] freezeRenderer;

    public Transform dizziParticle;

    protected EnemyInformation info;

    protected bool freezeEnabled = true;

    // 病毒碰撞爆炸的Invoke
    private DoInvoke virusExplosionInvoke;

    // 病毒水晶的位置
    private Transform virusTra;


    protected virtual void Awake()
    {
        info = GetComponent<EnemyInformation>();
        // Binds the VirusExplosion method by name, together with GameGrobal.virusExplosionTime.
        virusExplosionInvoke = new DoInvoke(this, "VirusExplosion",
            GameGrobal.virusExplosionTime);
    }

    public override void Init()
    {
        base.Init();
    }

    public void SetFreezeEnabled(bool enabled)
    {
        this.freezeEnabled = enabled;
    }

    public abstract void Freeze();
    protected abstract void SetFreezeState(bool isFreeze);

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

    #region 龍捲風特效

    public virtual void TornadoEffect(Transform centerTarget)
    {

    }

    public virtual void TornadoDisapper()
    {

    }

    #endregion

    #region 黑洞技能

    public virtual void BlackHoleEffect()
    {

    }

    public virtual void BlackHoleInsetEffect()
    {

    }

    public virtual void BlackHoleDisapper()
    {

    }

    #endregion

    #region 暈眩狀態設置

    public virtual void Dizziness()
    {

    }

    public virtual void DizziFlyOnGround()
    {
        // Landing after a dizzy flight is forwarded to EnemyInformation, which restarts its
        // dizziness-over timer.
        info.DizzinessOnGround();
    }

    public virtual void DizzinessOver()
    {

    }

    #endregion

    #region 病毒特效

    public virtual void Virus()
    {
        // Bosses get the "Virus" effect at their own position. Other enemies get "Virus_xiao",
        // raised by 0.6 × localScale.y; a y-scale of 2 raises it by 1.2.
        if (info.tag == "Boss")
        {
            virusTra = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).
                Spawn("Virus", transform.position, Quaternion.identity, transform);
        }
        else
        {
            virusTra = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).
                Spawn("Virus_xiao", transform.position + new Vector3(0, transform.localScale.y * 0.6f, 0), Quaternion.identity, transform);
        }
        // Schedules VirusExplosion through virusExplosionInvoke.
        virusExplosionInvoke.RestartInvoke(1.0f);
    }

    public virtual void VirusExplosion()
    {
        // A dead enemy neither despawns the particle here nor creates a boom.
        if (info.IsDied() == false)
        {
            // The activeSelf check skips a particle that is already inactive, and nulling the
            // reference stops a second despawn.
            if (virusTra != null && virusTra.gameObject.activeSelf)
            {
                Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Despawn(virusTra);
                virusTra = null;
            }
            // The boom is created at the enemy's transform even when no particle remained.
            Singleton<VirusManager>.main.CreateVirusBoom(transform);
        }
    }

    #endregion

    public override void Died()
    {
        // On death the particle is returned to the pool, so it does not stay parented to the
        // corpse.
        if (virusTra != null && virusTra.gameObject.activeSelf)
        {
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Despawn(virusTra);
            virusTra = null;
        }
    }

}
