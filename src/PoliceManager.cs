/*
 * Police skill with two modes that share checkList, killCount, needKillNb and checkBall. In the
 * passive mode, RandomKillAroundEnemy runs every three seconds: it grows checkBall to 15, sets a
 * quota of 1 to 4, and lets IRandomKill shoot queued enemies for up to one second. RandomKillOver
 * then shrinks the ball and restarts the cycle. LaunchPolice first slows time to 0.1 for 1.5
 * seconds. StartSkill then restores time, grows the ball to 20 and lets ISkillKill run for up to
 * ten seconds. The Police trigger fills checkList through EnemyEnter. ActivePolice must run before
 * any other call, because the invokes are null until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PoliceManager : Singleton<PoliceManager>, DoTimeEvent {

	float aroundDistance = 10f;

	float randomKillInterval = 3f;

	int miniRandomKill = 1;
	int maxiRandomKill = 5;

	public Transform aimPanel;
	public Transform fireEffectPanel;

	public GameObject tipRange;

	int killCount;
	DoInvoke randomKillEnemyInvoke;
	DoInvoke skillOverInvoke;

	int needKillNb = 0;
	bool isPuase = false;

	DoInvoke resetTimeScaleInvoke;
	DoInvoke randomKillOverInvoke;

	public Police checkBall;

	List<GameObject> checkList = new List<GameObject>();

	private float skillLingerTime = 10;

	private void Start () {
		// The timers are built only for one equipped skin value.
		if ((BallSkillType)GameSave.main.ballSkinEquipped == BallSkillType.Police) {
			ActivePolice ();
		}
	}

	public void ActivePolice () {
		// All four targets are named by string, so renaming those methods silently breaks their
		// timers.
		randomKillEnemyInvoke = new DoInvoke (this, "RandomKillAroundEnemy", randomKillInterval, true, 1f);
		skillOverInvoke = new DoInvoke (this, "SkillOver", skillLingerTime, false, 1f);
		resetTimeScaleInvoke = new DoInvoke (this, "StartSkill", 1.5f, false, 1f);
		randomKillOverInvoke = new DoInvoke (this, "RandomKillOver", 1f, false, 1f);
	}

	public void LaunchPolice () {
		// RandomKillOver restarts the random kill cycle, and the next line but one pauses it. The
		// cycle stays held until SkillOver unpauses it.
		RandomKillOver ();
		randomKillOverInvoke.CancelInvoke ();
		randomKillEnemyInvoke.Pause (true);
		// This push is undone by the PopTimeScale in StartSkill once resetTimeScaleInvoke fires
		// after 1.5 seconds.
		GameManager.main.PushTimeScale (.1f, true);
		resetTimeScaleInvoke.RestartInvoke ();
		// The quota is set here, before StartSkill, so that EnemyEnter already uses it.
		needKillNb = GameGrobal.polickKillNb;
	}

	private void StartSkill () {
		GameManager.main.PopTimeScale (true);

		checkList.Clear ();
		tipRange.SetActive (true);
		killCount = 0;
		StartCoroutine ("ISkillKill");
		checkBall.sizeUp = 20f;
		checkBall.SizeUp();
		skillOverInvoke.RestartInvoke ();
	}

	public void EnemyEnter (GameObject obj) {
		// Once the quota is met, no more enemies are queued.
		if (killCount >= needKillNb) {
			return;
		}
		if (!checkList.Contains (obj)) {
			checkList.Add (obj);
		}
	}


	private void SkillOver () {
		skillOverInvoke.CancelInvoke();
		checkBall.transform.localScale = Vector3.zero;
		tipRange.SetActive (false);
		StopCoroutine ("ISkillKill");
		checkList.Clear ();
		randomKillEnemyInvoke.Pause (false);
	}
		
	private void RandomKillAroundEnemy () {
		checkList.Clear ();
		checkBall.sizeUp = 15f;
		checkBall.SizeUp ();
		killCount = 0;
		// The integer Random.Range excludes its upper bound, so the quota is 1 to 4.
		needKillNb = Random.Range (miniRandomKill, maxiRandomKill);
		randomKillOverInvoke.RestartInvoke ();
		StartCoroutine ("IRandomKill");
	}

	private void RandomKillOver () {
		StopCoroutine ("IRandomKill");
		checkBall.transform.localScale = Vector3.zero;
		randomKillEnemyInvoke.RestartInvoke ();
	}
		
	IEnumerator IRandomKill () {
		while (true) {
			// The queue is handled front first, and each kill waits for IKillEnemy to finish. With
			// a quota of 2, two enemies are shot, then the next pass calls RandomKillOver.
			// randomKillOverInvoke also ends the run after one second.
			while (checkList.Count > 0) {
				if (!isPuase) {
					if (killCount >= needKillNb) {
						RandomKillOver ();
						yield break;
					}
					
					yield return StartCoroutine (IKillEnemy (checkList [0]));
					
					checkList.RemoveAt (0);
					killCount++;
				}
				yield return null;
			}
			yield return null;
		}
	}

	IEnumerator ISkillKill () {
		while (true) {
			while (checkList.Count > 0) {
				// While paused, the queue is left untouched but the loop keeps yielding every
				// frame.
				if (!isPuase) {
					if (killCount++ >= needKillNb) {
						SkillOver ();
						yield break;
					}
					yield return StartCoroutine (IKillEnemy (checkList [0]));
					checkList.RemoveAt (0);
				}
				yield return null;
			}
			yield return null;
		}
	}

	/// <summary>
	/// The shot effect appears at once. Damage lands 0.1 seconds later, and only if the target is
	/// still active and not dead. The wave type decides which blood script it is cast to.
	/// </summary>
	IEnumerator IKillEnemy (GameObject target) {

		FireEffect (target.transform);

		yield return new WaitForSeconds (.1f);

		if (target.activeSelf) {
			EnemyInformation info = target.GetComponent<EnemyInformation>();
			if (info.IsDied()) {
				yield break;
			}
			if (!GameManager.main.IsBossWave()) {
				var normalEnemyScript = (info.BloodScript () as NormalEnemyBlood);
				normalEnemyScript.SetBlood(-GameGrobal.policeCost, NormalEnemyDiedType.Normal);
			} else {
				var bossBlood = (info.BloodScript() as BossBlood);
				bossBlood.SetBlood(-GameGrobal.policeCost);
			}
		}
	}

	void FireEffect (Transform target) {
		// The angle to +X is between 0 and 180. GetVectorSide picks the side, and one side is
		// mapped to 360 minus the angle so the full circle is covered. For example, 90 becomes
		// 270. The effect is placed on a circle of radius 1.8 around aimPanel.
		Vector3 aimDir = (target.position - aimPanel.position).normalized;
		bool fireLeft = Helper.GetVectorSide (new Vector2 (0, 1), new Vector2 (0, -1), new Vector2 (aimDir.x, aimDir.z));
		var angle = Vector3.Angle (aimDir, Vector3.right);
		if (!fireLeft) {
			angle = 360f - angle;
		}

		Vector3 firePosition = Helper.GetCircleFun (aimPanel.position, 1.8f, 0, angle);
		Transform particle = GamePoolManager.main.GetPool(GamePoolManager.PoolType.ParticlePool).Spawn ("Police Fire", firePosition, Quaternion.LookRotation (aimDir));
		particle.SetParent (fireEffectPanel);
		// The pooled effect returns after one second.
		GamePoolManager.main.GetPool(GamePoolManager.PoolType.ParticlePool).Despawn (particle, 1);

	}

	public void Pause (bool pause) {
		// isPuase stops both kill loops from taking the next enemy, and all four timers are paused
		// together.
		isPuase = pause;
		randomKillEnemyInvoke.Pause (pause);
		skillOverInvoke.Pause (pause);
		resetTimeScaleInvoke.Pause (pause);
		randomKillOverInvoke.Pause (pause);
	}

	public void Interrupt () {
		randomKillEnemyInvoke.CancelInvoke ();
		skillOverInvoke.CancelInvoke ();
		resetTimeScaleInvoke.CancelInvoke ();
		randomKillOverInvoke.CancelInvoke ();
	}

	public void SetTimeScale (float timeScale) {

	}
}
