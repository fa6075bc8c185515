/*
 * Implements an egg laid by the chicken. Init registers it as a time event and with GameData,
 * resets its state, and triggers the "LayEgg" animation after 5 seconds. LayEgg hatches a little
 * chicken for the equipped skin unless the egg is frozen, then schedules its removal. A snow ball
 * eats the egg for 4 combo points. Freezing stops hatching and, after GameGrobal.freezeTime, eats
 * the egg for the default 2. DestroyEgg cancels all timers, unregisters the egg and despawns it
 * after 0.1 seconds.
 */
using UnityEngine;

public class Egg : MonoBehaviour, DoTimeEvent {

    public Material normal;
    public Material freeze;
    public Renderer[] meshRenderer;

    Animator _animator;
    Collider _collider;

    /// <summary>
    /// Blocks hatching in LayEgg and tells Pause which animator speed to return to.
    /// </summary>
    bool _isFreeze;

    private DoInvoke createEggInvoke;
    private DoInvoke freezeOverInvoke;
    private DoInvoke destroyEggInvoke;

    void Awake ()
    {
        _animator = GetComponent<Animator>();
        _collider = GetComponent<Collider>();
        createEggInvoke = new DoInvoke(this, "OnCreateEgg", 5);
        freezeOverInvoke = new DoInvoke(this, "FreezeOver", GameGrobal.freezeTime);
        destroyEggInvoke = new DoInvoke(this, "DestroyEgg");
    }

    public bool isCanBeTarget { get; set; }

    /// <summary>
    /// Resets every flag and timer so a pooled egg behaves like a fresh one.
    /// </summary>
    public void Init()
    {
        Singleton<GameManager>.main.AddTimeEvent(this);
        SetRendererMaterial(normal);
        Singleton<GameData>.main.AddEgg(this);
        _animator.speed = 1;
        _animator.SetTrigger("Stay");
        _collider.enabled = true;
        isCanBeTarget = true;
        _isFreeze = false;
        createEggInvoke.RestartInvoke();
    }

    void OnCreateEgg()
    {
        _animator.SetTrigger("LayEgg");
    }

    void LayEgg()
    {
        // A frozen egg never hatches; it is eaten when the freeze ends instead.
        if (_isFreeze)
        {
            return;
        }
        _collider.enabled = false;
        // Once hatched, the egg can no longer be eaten, so EatEgg gives no combo for an empty
        // shell.
        isCanBeTarget = false;
        string littleChickenName = string.Format("LittleChicken_{0}", (ANIMAL_SKINS)Singleton<GameSave>.main.animalSkinEquipped);
        Transform littleChiken = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EnemyPool).Spawn(littleChickenName, transform.position, Quaternion.Euler(new Vector3(0, 180, 0)));
        EnemyInformation info = littleChiken.GetComponent<EnemyInformation>();
        info.InitInfo(Singleton<GameData>.main.enemyBaseInfos["9"]);
        // The hatched egg removes itself through DestroyEgg.
        destroyEggInvoke.RestartInvoke();
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Snow Ball"))
        {
            // A snow ball hit scores 4, compared with the default 2 used when a freeze runs out.
            EatEgg(4);
        }
    }

    public void DestroyEgg()
    {
        createEggInvoke.CancelInvoke();
        destroyEggInvoke.CancelInvoke();
        freezeOverInvoke.CancelInvoke();
        Singleton<GameManager>.main.RemoveTimeEvent(this);
        Singleton<GameData>.main.RemoveEgg(this);
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(transform, 0.1f);
    }

    public void EatEgg(int baseScore = 2)
    {
        // The target check makes eating idempotent: once hatched or ignored, no combo is added and
        // DestroyEgg is not called again.
        if (!isCanBeTarget)
        {
            return;
        }
        Singleton<ComboManager>.main.ComboPlus(baseScore);
        DestroyEgg();
    }

    public void Freeze()
    {
        _isFreeze = true;
        // Cancelling the pending hatch trigger keeps a frozen egg from starting its hatch
        // animation.
        createEggInvoke.CancelInvoke();
        SetRendererMaterial(freeze);
        _animator.speed = 0.00001f;
        freezeOverInvoke.RestartInvoke();
    }

    void FreezeOver()
    {
        EatEgg();
    }

    void SetRendererMaterial(Material material)
    {
        for (int i = 0; i < meshRenderer.Length; i++)
        {
            meshRenderer[i].sharedMaterial = material;
        }
    }

    public void Pause(bool pause)
    {
        // Paused gives 0.000001; unpaused gives 0.00001 if frozen, otherwise 1.
        _animator.speed = pause ? 0.000001f : (_isFreeze ? 0.00001f : 1);
        createEggInvoke.Pause(pause);
        destroyEggInvoke.Pause(pause);
        freezeOverInvoke.Pause(pause);
    }

    public void Interrupt()
    {
        _animator.enabled = false;
        createEggInvoke.CancelInvoke();
        destroyEggInvoke.CancelInvoke();
    }

    public void SetTimeScale(float timeScale)
    {
        _animator.speed = timeScale;
    }
}
