/*
 * Animator layer for bosses. It adds death and falldown parameters to EnemyAnimation, empty
 * virtual skill hooks for subclasses, and private receivers that the Animator's animation events
 * call by name. Death runs in two stages: Died sets the parameters, and a later DiedParticleEffect
 * event starts a coroutine that plays the money and death particles, pays out gold and finally
 * returns the boss to the enemy pool.
 */
using UnityEngine;
using System.Collections;

public abstract class BossAnimation : EnemyAnimation, IBoss
{
    /// <summary>
    /// Spawn point for both the money particles and the death particles.
    /// </summary>
    public Transform deathParticlePosition;

    private AnimatorStateInfo animatorClipInfo;
    
    public override void Died()
    {
        // Sets both the bool and the trigger, so transitions keyed on either parameter can enter
        // the death state.
        SetBoolAnimation("Died", true);
        SetTriggerAnimation("DiedTrigger");
    }

    public override void Init()
    {
        base.Init();
        // Clears Died so a respawned boss does not stay in the death state.
        SetBoolAnimation("Died", false);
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

    public void SetApplyRootMotion(bool enabled)
    {
        animator.applyRootMotion = enabled;
    }

    /* ----------------------------------- 動畫事件監聽 ----------------------------------*/

    // 首次出現
    private void BossShowOver()
    {
        ((BossInformation)info).BossShowName();
    }

    // 死亡完畢
    protected virtual void DiedAnimationOver()
    {
        
    }

    // 暈倒完畢
    private void FalldownAnimationOver()
    {
        // Clears the bool before notifying BossInformation, so the Animator can leave the falldown
        // state.
        SetBoolAnimation("FalldownBool", false);
        ((BossInformation)info).FalldownOver();
    }

    /* ----------------------------------------------------------------------------------*/

    #region 暈倒狀態

    // 暈倒狀態
    public void Falldown()
    {
        // Dead bosses are skipped so falldown cannot override the death animation.
        if (info.IsDied() == false)
        {
            SetTriggerAnimation("Falldown");
            SetBoolAnimation("FalldownBool", true);
        }
    }

    // 結束暈倒狀態
    public virtual void FalldownOver()
    {
        
    }

    #endregion

    #region 死亡後金幣特效

    // 死亡粒子特效
    private void DiedParticleEffect()
    {
        // Started by name, so StopCoroutine("IDiedParticleEffect") can stop it.
        StartCoroutine("IDiedParticleEffect");
    }

    private IEnumerator IDiedParticleEffect()
    {
        // Timeline: at 0 s money particles, 50 gold and the coin UI. At 1 s death particles and a
        // blink. At 2 s money emission stops and time events are removed. At 3 s death emission
        // stops through WaitTimeCall. At 4 s everything despawns.
        Transform moneyParticle = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Spawn("Boss Death Money", deathParticlePosition.position, Quaternion.identity);
        // Collects every ParticleSystem under the money effect, so all of its emitters are
        // switched together.
        System.Collections.Generic.List<ParticleSystem> moneyParticleList = Helper.GetAllChildComponent<ParticleSystem>(moneyParticle, false);
        for (int i = 0; i < moneyParticleList.Count; i++)
        {
            moneyParticleList[i].enableEmission = true;
        }
        // The gold is credited at once, before any particle finishes.
        Singleton<GameSave>.main.gold += 50;
        Singleton<GameSceneUI>.main.SetCurrentCoin(50);
        yield return new WaitForSeconds(1.0f);
        Transform deathParticle = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).
            Spawn("Boss Death", deathParticlePosition.position, Quaternion.identity);
        deathParticle.GetChild(0).GetComponent<ParticleSystem>().enableEmission = true;
        ((BossEffect)info.EffectScript()).BlinkEffect();
        Helper.WaitTimeCall(2.0f, delegate()
        {
            deathParticle.GetChild(0).GetComponent<ParticleSystem>().enableEmission = false;
        });
        yield return new WaitForSeconds(1.0f);
        for (int i = 0; i < moneyParticleList.Count; i++)
        {
            moneyParticleList[i].enableEmission = false;
        }
        ((BossInformation)info).RemoveTimeEvent();
        yield return new WaitForSeconds(2.0f);
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Despawn(moneyParticle);
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Despawn(deathParticle);
        // The boss itself goes back to the enemy pool last, after both particle objects.
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EnemyPool).Despawn(transform);
    }

    #endregion
}
