/*
 * Launches missiles and hands out targets so that missiles spread over enemies. LaunchMissile
 * spawns a BigMissile 20 units above a point near the ball. GetTarget prefers the first boss, then
 * the nearest unclaimed enemy, then the nearest unclaimed egg. It claims enemies and eggs in
 * beenAimList until RemoveAimTarget releases them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissileManager : Singleton<MissileManager> {
	public List<Transform> beenAimList = new List<Transform> ();

	public void LaunchMissile()
	{
		Vector3 orginalPosition = Singleton<GameManager>.main.ballInformation.GetPosition ();
		// The vector has length 10, but only x and z are used, so the horizontal offset is between
		// 0 and 10 units.
		Vector3 random = Random.onUnitSphere * 10;
		orginalPosition.x += random.x;
		orginalPosition.z += random.z;
		Transform missile = Singleton<GamePoolManager>.main.GetPool (GamePoolManager.PoolType.BallSkillEffectPool).Spawn ("BigMissile", orginalPosition + Vector3.up * 20f, Quaternion.identity);
		BigMissile missileScript = missile.GetComponent <BigMissile> ();
		missileScript.LaunchMissile ();
	}

	public Transform GetTarget()
	{
		Transform result = null;
		if (Singleton<GameData>.main.bossList.Count>0) {
			// The boss is not claimed, so any number of missiles may target the same boss.
			result = Singleton<GameData>.main.bossList [0].transform;
		} else if (Singleton<GameData>.main.enemyList.Count>0) {
			// Eggs are tried only when enemyList is empty. If all enemies are claimed, the result
			// stays null.
			List<Transform> targetList = new List<Transform> ();
			for (int i = 0; i < Singleton<GameData>.main.enemyList.Count; i++) {
				Transform target = Singleton<GameData>.main.enemyList[i].transform;
				if(!beenAimList.Contains(target)){
					targetList.Add (target);
				}
			}
			if (targetList.Count > 0) {
				// The list is sorted with SortDistance around the ball's position, and the first
				// entry is taken.
				targetList.Sort (new SortDistance (Singleton<GameManager>.main.ballInformation.GetPosition ()));
				// The claim makes later calls skip this target until it is released.
				AddAimTarget (targetList [0]);
				result = targetList [0];
			}
		} else if (Singleton<GameData>.main.eggList.Count > 0) {
			List<Transform> eggTargetList = new List<Transform> ();
			for (int i = 0; i < Singleton<GameData>.main.eggList.Count; i++) {
				Transform target = Singleton<GameData>.main.eggList[i].transform;
				if(!beenAimList.Contains(target)){
					eggTargetList.Add (target);
				}
			}
			if (eggTargetList.Count > 0) {
				eggTargetList.Sort (new SortDistance (Singleton<GameManager>.main.ballInformation.GetPosition ()));
				AddAimTarget (eggTargetList [0]);
				result = eggTargetList [0];
			}
		}
		// The result is null when every list is empty or every candidate is claimed.
		return result;
	}

	public void AddAimTarget(Transform aim)
	{
		beenAimList.Add (aim);
	}

	public void RemoveAimTarget(Transform aim)
	{
		// Releasing a target that was never claimed changes nothing.
		beenAimList.Remove (aim);
	}
}
