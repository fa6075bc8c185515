/*
 * Damages a random set of enemies by GameGrobal.randomKillCost. The count is 1 to 19, since the
 * integer Random.Range excludes 20. On normal waves it picks from normal enemies and on boss waves
 * from bosses. The count is cut to the number available, and Helper.GetRandoms gives that many
 * indices.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RandomkillManager : Singleton<RandomkillManager>
{
	public void LaunchRandomKill () {
		StartRandomKill (Random.Range (1, 20));
	}

	void StartRandomKill (int killNb) {
		List<GameObject> targetList = new List<GameObject> ();
		if (!GameManager.main.IsBossWave()) {
			targetList.AddRange(GameData.main.enemyList);
		} else {
			targetList.AddRange (GameData.main.bossList);
		}

		// Example: three enemies and a roll of 7 give 3 targets.
		int realKillNb = Mathf.Min (targetList.Count, killNb);
		int[] randoms = Helper.GetRandoms (realKillNb, 0, targetList.Count);
		if (!GameManager.main.IsBossWave()) {

			// Each element's value is used as the index into targetList.
			randoms.ToList().ForEach((key, value) => {
				(targetList[value].GetComponent<EnemyInformation>().BloodScript() as NormalEnemyBlood).SetBlood(-GameGrobal.randomKillCost, NormalEnemyDiedType.Normal);
			});
		} else {

			randoms.ToList().ForEach((key, value) => {
				(targetList[value].GetComponent<EnemyInformation>().BloodScript() as BossBlood).SetBlood(-GameGrobal.randomKillCost);
			});
		}
	}
}
