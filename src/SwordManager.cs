/*
 * Gives the ball a timed CantBeenAttack state around the sword skill. NewSword spawns a SwordItem
 * at the ball and restarts a DoInvoke built with GameGrobal.swordTime that calls
 * AddCantBeenAttackState. That method in turn restarts a second DoInvoke, built with 1 second,
 * which removes the state. Pause and Interrupt pass on to both invokes, so a cancel can leave the
 * state either never added or still on.
 */
using UnityEngine;

public class SwordManager : Singleton<SwordManager>,DoTimeEvent {
	private DoInvoke addCantBeenAttackStateInvoke;
	private DoInvoke removeCantBeenAttackState;

	void Start()
	{
		Singleton<GameManager>.main.AddTimeEvent<SwordManager> (this);
		addCantBeenAttackStateInvoke = new DoInvoke (this, "AddCantBeenAttackState",GameGrobal.swordTime, false, 1f);
		removeCantBeenAttackState = new DoInvoke (this, "RemoveCantBeenAttackState", 1f, false, 1f);
	}

	public void NewSword()
	{
		Singleton<GamePoolManager>.main.GetPool (GamePoolManager.PoolType.BallSkillEffectPool).Spawn ("SwordItem", Singleton<GameManager>.main.ballInformation.GetPosition (), Quaternion.identity);
		addCantBeenAttackStateInvoke.RestartInvoke ();
	}

	void AddCantBeenAttackState()
	{
		Singleton<BallState>.main.AddState (BallStateType.CantBeenAttack);
		removeCantBeenAttackState.RestartInvoke ();
	}

	void RemoveCantBeenAttackState()
	{
		Singleton<BallState>.main.RemoveState (BallStateType.CantBeenAttack);
	}

	public void Pause (bool pause)
	{
		addCantBeenAttackStateInvoke.Pause (pause);
		removeCantBeenAttackState.Pause (pause);
	}

	public void Interrupt (){
		addCantBeenAttackStateInvoke.CancelInvoke ();
		removeCantBeenAttackState.CancelInvoke ();
	}

	public void SetTimeScale(float timeScale){
	}
}
