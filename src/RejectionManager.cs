/*
 * Rejection skill. LaunchRejection adds the Rejection ball state and restarts a timer that removes
 * it. RejectionID takes an enemy id. On normal waves it collects the matching enemies, sorts them
 * with SortGameDistance from the ball's position, and kills them one after another in
 * KillRejectionEnemy. On boss waves it damages every matching boss by rejectionCost at once.
 * Either way the state ends right away through InterruptSkill, while the kill coroutine keeps
 * running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RejectionManager : Singleton<RejectionManager> {

	DoInvoke rejectionStopInvoke;

	List<GameObject> rejectionList = new List<GameObject>();

	private void Start () {
		// The method is named by string, so renaming RemoveRejection silently leaves the state in
		// place.
		rejectionStopInvoke = new DoInvoke (this, "RemoveRejection", GameGrobal.rejectionTime, false, 1f);
	}

	public void LaunchRejection () {
		rejectionList.Clear ();
		rejectionStopInvoke.RestartInvoke();
		BallState.main.AddState (BallStateType.Rejection);
	}

	public void RejectionID (string id) {
		if (!GameManager.main.IsBossWave()) {
			var query = GameData.main.enemyList.Where ((enemy) => {
				return enemy.GetComponent<EnemyInformation> ().enemyInfo.id.Equals (id);
			});
			rejectionList = query.ToList ();
			rejectionList.Sort (new SortGameDistance (GameManager.main.ballInformation.GetPosition ()));
			// It is started by name so that StopRejectionKill can stop it with
			// StopCoroutine(string).
			StartCoroutine ("KillRejectionEnemy");
		} else {
			var query = GameData.main.bossList.Where ((enemy) => {
				return enemy.GetComponent<EnemyInformation> ().enemyInfo.id.Equals (id);
			});
			query.ToList ().ForEach ((enemy) => {
				(enemy.GetComponent<EnemyInformation> ().BloodScript() as BossBlood).SetBlood(-GameGrobal.rejectionCost);
			});
		}

		InterruptSkill ();
	}
	public void StopRejectionKill () {
		StopCoroutine ("KillRejectionEnemy");
	}

	IEnumerator KillRejectionEnemy () {
		float waitKillTime = GameGrobal.startWaitTime;
		for (var i = 0; i < rejectionList.Count; i++) {
			GameObject enemy = rejectionList [i];
			// Enemies that already left enemyList since the query are skipped with no wait.
			if (!GameData.main.enemyList.Contains(enemy)) {
				continue;
			}
			EnemyInformation info = enemy.GetComponent<EnemyInformation>();
			(info.BloodScript() as NormalEnemyBlood).EnemyDied(NormalEnemyDiedType.Rejection);
			// The kill happens first and the wait comes after. Each wait shrinks by the waitTimes
			// fraction, so a start of 0.5 with 0.2 gives waits of 0.5, 0.4 and 0.32.
			yield return new WaitForSeconds (waitKillTime);
			waitKillTime -= waitKillTime * GameGrobal.waitTimes;
		}
	}

	public void InterruptSkill () {
		rejectionStopInvoke.CancelInvoke ();
		RemoveRejection ();
	}

	private void RemoveRejection () {
		BallState.main.RemoveState (BallStateType.Rejection);
	}

}
