/*
 * Runs the black hole skill around BlackHole. LaunchBlackHole registers this object as a time
 * event, empties both enemy lists, starts the visuals, tells every enemy and boss to react, and
 * restarts the timer. Enemies report back through FlyToBlackHole while moving and EnterBlackHole
 * once inside, then DiedInBlackHole. When the timer fires, BlackHoleDisapper ends the effect and
 * releases the enemies still flying. The visuals close only when the timer is over and no enemy is
 * left inside, whichever happens last.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlackHoleManager : Singleton<BlackHoleManager>, DoTimeEvent
{
	public BlackHole blackHoleScript;

	//进入的敌人
	public List<EnemyInformation> enemyFlyToBlackHoleList = new List<EnemyInformation> ();
	//进入黑洞区域的怪物
	public List<EnemyInformation> enemyInsetBlackHoleList = new List<EnemyInformation>();
	public bool isBlackHoleTime = false;

	bool isPause = false;
	float timeScale = 1f;

	DoInvoke blackHoleDisapperInvoke;

	private void Start () {
		// The method is named by string, so renaming BlackHoleDisapper silently stops the hole
		// from ending.
		blackHoleDisapperInvoke = new DoInvoke (this, "BlackHoleDisapper", GameGrobal.blackHoleTime, false, 1f);
	}

	public void LaunchBlackHole () {
		GameManager.main.AddTimeEvent<BlackHoleManager> (this);
		enemyFlyToBlackHoleList.Clear ();
		enemyInsetBlackHoleList.Clear ();
		blackHoleScript.StartEffect ();
		GameData.main.enemyList.ForEach ((enemy) => {
			EnemyInformation info = enemy.GetComponent<EnemyInformation> ();
			info.BlackHoleEffect();
		});
		GameData.main.bossList.ForEach ((boss) => {
			EnemyInformation info = boss.GetComponent<EnemyInformation> ();
			info.BlackHoleEffect();
		});

		blackHoleDisapperInvoke.RestartInvoke ();
		isBlackHoleTime = true;
	}

	public void BlackHoleDisapper () {
		// The flag is cleared before CheckCanCloseBlackHole so that an empty hole can close right
		// now.
		isBlackHoleTime = false;
		blackHoleScript.StopEffect ();
		CheckCanCloseBlackHole ();
		enemyFlyToBlackHoleList.ForEach ((info) => {
			info.BlackHoleDisapper();
		});
		GameManager.main.RemoveTimeEvent<BlackHoleManager> (this);
	}

	public void Interrupt () {
		blackHoleScript.Interrupt ();
	}

	public void Pause (bool pause) {
		blackHoleScript.Pause (pause);
	}

	public void SetTimeScale (float timeScale) {
		blackHoleScript.SetTimeScale (timeScale);
	}

	public void EnterBlackHole (EnemyInformation info) {
		if (enemyFlyToBlackHoleList.Contains (info)) {
			// An enemy that arrives is moved from the flying list to the inside list, so
			// BlackHoleDisapper no longer releases it.
			enemyFlyToBlackHoleList.Remove (info);
		}
		if (!enemyInsetBlackHoleList.Contains (info)) {
			enemyInsetBlackHoleList.Add (info);
		}
	}

	public void DiedInBlackHole (EnemyInformation info) {
		if (enemyInsetBlackHoleList.Contains (info)) {
			enemyInsetBlackHoleList.Remove (info);
			CheckCanCloseBlackHole ();
		}
	}

	void CheckCanCloseBlackHole () {
		// Example: the timer ends with two enemies inside, so the hole stays open. After both call
		// DiedInBlackHole the count is 0 and the visuals close.
		if (!isBlackHoleTime && enemyInsetBlackHoleList.Count <= 0) {
			blackHoleScript.ClostBlackHole ();
		}
	}

	public void FlyToBlackHole(EnemyInformation info) {
		// An enemy already inside is not put back on the flying list.
		if (!enemyInsetBlackHoleList.Contains(info)) {
			enemyFlyToBlackHoleList.Add (info);
		}
	}

	public Vector3 BlackHolePosition () {
		return blackHoleScript.transform.position;
	}

}
