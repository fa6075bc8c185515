/*
 * Central component of an enemy. It caches the six sibling parts (animation, blood, body, effect,
 * location and move) and forwards Init, Died, SetTimeScale, Pause, Interrupt, black-hole and
 * dizziness calls to them. InitInfo registers with GameManager, so global pause and time-scale
 * changes reach this object and, through it, every part. It also keeps a list of enum states used
 * as flags and a DoInvoke that runs DizzinessOver. Awake must run before any forwarding, because
 * the parts are cached there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 敵人基本類型
public abstract class EnemyInformation : Enemy
{

    public string specialName;

    public EnemyInfo enemyInfo;

    protected EnemyAnimation gameAnimation;

    protected EnemyBlood gameBlood;

    protected EnemyBody gameBody;

    protected EnemyEffect gameEffect;

    protected EnemyLocation gameLocation;

    protected EnemyMove gameMove;

    [HideInInspector]
    public DoInvoke dizziOverInvoke;

    protected bool _startAction;

    protected List<Enum> stateList = new List<Enum>();

    protected virtual void Awake()
    {
        // Each part is looked up on the same GameObject; a missing part leaves null, and
        // forwarding to it throws.
        gameAnimation = GetComponent<EnemyAnimation>();
        gameBlood = GetComponent<EnemyBlood>();
        gameBody = GetComponent<EnemyBody>();
        gameEffect = GetComponent<EnemyEffect>();
        gameLocation = GetComponent<EnemyLocation>();
        gameMove = GetComponent<EnemyMove>();
        // Binds DizzinessOver by name, together with GameGrobal.dizziTime.
        dizziOverInvoke = new DoInvoke(this, 
            "DizzinessOver", GameGrobal.dizziTime);
    }

    public override void Init()
    {
        base.Init();
        gameAnimation.Init();
        // EnemyBlood.Init reads enemyInfo, so enemyInfo must be set before Init runs.
        gameBlood.Init();
        gameBody.Init();
        gameEffect.Init();
        gameLocation.Init();
        gameMove.Init();
    }


    public abstract bool IsDied();


    public virtual void InitInfo(EnemyInfo info)
    {
        Singleton<GameManager>.main.AddTimeEvent(this);
        // Applies the current global scale at once, so a newly spawned enemy matches the rest of
        // the game.
        SetTimeScale(Singleton<GameManager>.main.fbTimeScale);
    }

	public override void Died()
	{
        gameAnimation.Died();
        gameBlood.Died();
        gameBody.Died();
        gameEffect.Died();
        gameLocation.Died();
        gameMove.Died();
	}

    public EnemyAnimation AnimationScript()
    {
        return gameAnimation;
    }

    public EnemyBlood BloodScript()
    {
        return gameBlood;
    }

    public EnemyBody BodyScript()
    {
        return gameBody;
    }

    public EnemyEffect EffectScript()
    {
        return gameEffect;
    }

    public EnemyLocation LocationScript()
    {
        return gameLocation;
    }
 
    public EnemyMove MoveScript()
    {
        return gameMove;
    }

    public void AddState(Enum state)
    {
        // Duplicates are not added, so the list behaves as a set of flags.
        if (ContainsState(state) == false) stateList.Add(state);
    }

    public void RemoveState(Enum state)
    {
        // Remove only runs for a state that is present.
        if (ContainsState(state) == true) stateList.Remove(state);
    }

    public bool ContainsState(Enum state)
    {
        // Enum.Equals also compares the enum type, so values from two enum types with the same
        // number do not match.
        return stateList.Contains(state);
    }

    public bool IsStartAction()
    {
        return _startAction;
    }

    public void SetStartAction(bool start)
    {
        _startAction = start;
    }

    public abstract void DespawnSelf(int times, float waitTime = 0f);

    public override void SetTimeScale(float timeScale)
    {
        base.SetTimeScale(timeScale);
        // Every part receives the same scale.
        gameAnimation.SetTimeScale(timeScale);
        gameBlood.SetTimeScale(timeScale);
        gameBody.SetTimeScale(timeScale);
        gameEffect.SetTimeScale(timeScale);
        gameLocation.SetTimeScale(timeScale);
        gameMove.SetTimeScale(timeScale);
    }


    public override void Pause(bool pause)
    {
        base.Pause(pause);
        gameAnimation.Pause(pause);
        gameBlood.Pause(pause);
        gameBody.Pause(pause);
        gameEffect.Pause(pause);
        gameLocation.Pause(pause);
        gameMove.Pause(pause);
    }

    public override void Interrupt()
    {
        gameAnimation.Interrupt();
        gameBlood.Interrupt();
        gameBody.Interrupt();
        gameEffect.Interrupt();
        gameLocation.Interrupt();
        gameMove.Interrupt();        
    }

    #region 黑洞技能

    public virtual void BlackHoleEffect()
    {
        // Black hole affects both effect and move, but the inset stage below only reaches the
        // effect part.
        gameEffect.BlackHoleEffect();
        gameMove.BlackHoleEffect();
    }

    public virtual void BlackHoleInsetEffect()
    {
        gameEffect.BlackHoleInsetEffect();
    }

    public virtual void BlackHoleDisapper()
    {
        gameEffect.BlackHoleDisapper();
        gameMove.BlackHoleDisapper();
    }

    #endregion

    #region 暈眩狀態設置

    public virtual void Dizziness()
    {
        gameEffect.Dizziness();
        gameMove.Dizziness();
    }

    public virtual void DizzinessOnGround()
    {
        // Starts the countdown to DizzinessOver once a dizzy enemy lands.
        dizziOverInvoke.RestartInvoke(1.0f);
    }

    public virtual void DizzinessInterrupt()
    {
        // Cancels the pending DizzinessOver, so an interrupted dizziness does not end through the
        // timer.
        dizziOverInvoke.CancelInvoke(false);
    }

    public virtual void DizzinessOver()
    {
        gameEffect.DizzinessOver();
        gameMove.DizzinessOver();
    }

    #endregion
}
