/*
 * Holds a normal enemy's identity, state list and lifecycle for the other enemy scripts. InitInfo
 * names and registers the enemy, clears its states, sets its base speed and runs Init. Init adds
 * Idle and applies the black-hole effect if black-hole time is active. DespawnSelf kills the
 * enemy, scores the combo, unregisters it and schedules the pool despawn.
 */
using UnityEngine;

public class NormalEnemyInformation : EnemyInformation
{
    public bool notScoreCombo;
    private DoInvoke spawnSelfInvoke;
    public override void InitInfo(EnemyInfo info)
    {
        base.InitInfo(info);
        // The id string is parsed as an int and cast to EnemyType; int.Parse throws if the id is
        // not numeric.
        specialName = string.Format("{0} {1}", (EnemyType)int.Parse(info.id), Singleton<GameManager>.main.GetSpecialName());
        transform.name = specialName;

        Singleton<GameData>.main.AddEnemy(base.gameObject);
        stateList.Clear();
        _startAction = false;
        enemyInfo = info;
        // The invariant culture makes a value like "1.5" parse the same under any system locale.
        MoveScript().SetOriginalSpeed(float.Parse(enemyInfo.moveSpeed, System.Globalization.CultureInfo.InvariantCulture));


        Init();
        // Created after Init; DespawnSelf later sets its delay.
        spawnSelfInvoke = new DoInvoke(this, "SpawnSelf", 1);

    }

    public override void Died()
    {
        // Adding Died first makes IsDied true for every handler that runs afterwards.
        AddState(NormalEnemyState.Died);
        SetStartAction(false);
        DizzinessInterrupt();
        Singleton<GameManager>.main.RemoveTimeEvent<NormalEnemyInformation>(this);
        base.Died();
    }
    public override void Init()
    {
        AddState(NormalEnemyState.Idle);
        base.Init();
        // An enemy spawned while a black hole is active gets pulled in at once.
        CheckBlackHole();
    }
    public virtual void CheckBlackHole()
    {
        if (Singleton<BlackHoleManager>.main.isBlackHoleTime)
        {
            BlackHoleEffect();
        }
    }

    public override bool IsDied()
    {
        return ContainsState(NormalEnemyState.Died);
    }

    public override void DespawnSelf(int times, float waitTime)
    {
        Died();

        // A normal kill adds times to the combo, unless the quest is already complete.
        if (!Singleton<GameManager>.main.IsQuestComplete() && !notScoreCombo)
        {
            Singleton<ComboManager>.main.ComboPlus(times);
        }
        // Enemies flagged notScoreCombo add 0 instead, even after quest completion.
        if (notScoreCombo)
        {
            Singleton<ComboManager>.main.ComboPlus(0);
        }

        ((NormalEnemyMove)gameMove).StopMove();

        Singleton<GameData>.main.RemoveEnemy(base.gameObject);
        Singleton<GameManager>.main.DestroyEnemy(enemyInfo);

        // Reuses one timer with the wait this call passes in, such as 5 seconds from Fly or 3 from
        // a tornado.
        spawnSelfInvoke.doInvokeTime = waitTime;
        spawnSelfInvoke.RestartInvoke();
    }

    void SpawnSelf()
    {
        // The actual return of the object to the enemy pool once the wait ends.
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EnemyPool).Despawn(transform);

    }
    public override void Pause(bool pause)
    {
        base.Pause(pause);
        spawnSelfInvoke.Pause(pause);
    }

    public override void Interrupt()
    {
        base.Interrupt();
        spawnSelfInvoke.CancelInvoke();
    }

    public override void BlackHoleEffect()
    {
        // BlackHoleFly is one of the states that keeps PrepareMoveCheck from starting a chase.
        AddState(NormalEnemyState.BlackHoleFly);
        base.BlackHoleEffect();

     
    }
    public override void BlackHoleInsetEffect()
    {
        base.BlackHoleInsetEffect();
    }
    public override void BlackHoleDisapper()
    {
        RemoveState(NormalEnemyState.BlackHoleFly);
        base.BlackHoleDisapper();
    }


    public void AddTailing()
    {
        Transform tailing = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Fly Tailing", transform.position, Quaternion.identity);
        Tailing_EnemyFly tailingScript = tailing.GetComponent<Tailing_EnemyFly>();
        tailingScript.Init(transform);
    }

    public override void Dizziness()
    {
        base.Dizziness();
        // The Dizziness state also blocks PrepareMoveCheck from starting a chase.
        AddState(NormalEnemyState.Dizziness);
    }

    public override void DizzinessInterrupt()
    {
        base.DizzinessInterrupt();
        RemoveState(NormalEnemyState.Dizziness);
    }

    public override void DizzinessOver()
    {
        base.DizzinessOver();
        RemoveState(NormalEnemyState.Dizziness);

    }

}
