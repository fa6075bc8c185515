/*
 * Runs the multiple tornado skill. LaunchTornado registers as a time event and spawns
 * GameGrobal.multipleTornadoCreateNb tornadoes at the ball's ground position, initialising each.
 * It also restarts one shared timer. When that fires, TornadoDisapper ends every tornado and tells
 * each normal enemy that reported EnterTornado to leave it, then unregisters. Pause, Interrupt and
 * SetTimeScale act only on that timer. Each tornado handles its own agent through its own time
 * event registration.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultipleTornadoManager : Singleton<MultipleTornadoManager>, DoTimeEvent {

	DoInvoke tornadoDisapperInvoke;

	private List<NormalEnemyInformation> enterTornadoNormalEnemyList = new List<NormalEnemyInformation>();

	private List<MultipleTornado> tornadoList = new List<MultipleTornado>();

	private void Start () {
		tornadoDisapperInvoke = new DoInvoke (this, "TornadoDisapper", GameGrobal.multipleTornadoTime, false, 1f);
	}

	public void LaunchTornado () {
		GameManager.main.AddTimeEvent<MultipleTornadoManager> (this);
		tornadoList.Clear ();
		enterTornadoNormalEnemyList.Clear ();
		// All tornadoes spawn at the same point and only spread out because each picks its own
		// random destination.
		for (int i = 0; i < GameGrobal.multipleTornadoCreateNb; i ++) {
			Transform tornadoTemp = GamePoolManager.main.GetPool (GamePoolManager.PoolType.BallSkillEffectPool).Spawn ("Multiple Tornado", GameManager.main.ballInformation.GetGroundPosition(), Quaternion.identity);
			MultipleTornado tornadoScript = tornadoTemp.GetComponent<MultipleTornado> ();
			tornadoScript.Init ();
			tornadoList.Add (tornadoScript);
		}
		tornadoDisapperInvoke.RestartInvoke ();
	}

	public void TornadoDisapper () {
		tornadoList.ForEach ((multipleTornadoScript) => {
			multipleTornadoScript.TornadoDisapper ();
		});

		enterTornadoNormalEnemyList.ForEach ((info) => {
			info.EffectScript().TornadoDisapper();
		});
		GameManager.main.RemoveTimeEvent<MultipleTornadoManager> (this);
	}

	public void Interrupt () {
		tornadoDisapperInvoke.Pause (true);
	}

	public void Pause (bool pause) {
		tornadoDisapperInvoke.Pause (pause);
	}

	public void SetTimeScale (float timeScale) {
		tornadoDisapperInvoke.SetTimeScale (timeScale);
	}

	public void EnterTornado (NormalEnemyInformation info) {
		// The enemy is recorded so that TornadoDisapper can release it through its effect script.
		enterTornadoNormalEnemyList.Add (info);
	}

}
