/*
 * Makes the chicken enemy lay an Egg repeatedly once it starts moving, except in guide mode.
 * Disabling effects pause the repeating invoke, recovery through StartMove restarts it, and death
 * or interruption cancels it.
 */
using UnityEngine;

public class ChickenMove : NormalEnemyMove {

    public float layEggsInterval;
    public Transform eggPosition;

    DoInvoke layEggInvoke;

    protected override void Awake()
    {
        base.Awake();
        // The interval is read once, here in Awake, and used for both arguments; changing the
        // field later does not affect this invoke.
        layEggInvoke = new DoInvoke(this, "LayEgg", layEggsInterval, layEggsInterval);
    }

    public override void Died()
    {
        base.Died();
        layEggInvoke.CancelInvoke();
    }

    protected override void StartMove()
    {
        base.StartMove();
        if (!GameGrobal.isGuide)
        {
            // Restarted on every StartMove, which includes recovery from dizziness and the
            // black-hole drop.
            layEggInvoke.RestartInvoke();
        }
    }

    void LayEgg()
    {
        // The egg is placed at the ground point found by a downward raycast that starts 10 units
        // above eggPosition.
        Transform egg = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Egg", Helper.GetRaycastPoint(eggPosition.position + Vector3.up * 10, Vector3.down, 9), Quaternion.identity);
        Egg eggScript = egg.GetComponent<Egg>();
        eggScript.Init();
    }

    public override void FreezeComing()
    {
        base.FreezeComing();
        // Freezing only pauses laying; nothing in this class resumes it except Pause(false) or a
        // later StartMove.
        layEggInvoke.Pause(true);
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        layEggInvoke.Pause(pause);
    }

    public override void Interrupt()
    {
        base.Interrupt();
        layEggInvoke.CancelInvoke();
    }

    public override void TornadoComing()
    {
        base.TornadoComing();
        layEggInvoke.Pause(true);
    }

    public override void BlackHoleEffect()
    {
        base.BlackHoleEffect();
        layEggInvoke.Pause(true);
    }

    public override void BlackHoleDisapperDropOnGround()
    {
        if (!info.IsDied())
        {
            base.BlackHoleDisapperDropOnGround();
            // Only a living chicken restarts moving, and with it the egg timer.
            StartMove();
        }
    }

    public override void Dizziness()
    {
        base.Dizziness();
        layEggInvoke.Pause(true);
    }

    public override void DizzinessOver()
    {
        if (!info.IsDied())
        {
            base.DizzinessOver();
            StartMove();
        }
    }
}
