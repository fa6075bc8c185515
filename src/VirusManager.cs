/*
 * Runs the virus skill. LaunchVirus spawns a "poisomboom" effect at the ball, and Update keeps it
 * on the ball's position every frame. It then picks random targets, normal enemies or bosses on
 * boss waves, up to GameGrobal.virusDisperseNb, and calls Virus on each one's effect script.
 * CreateVirusBoom spawns a "Virus Check Ball" at a given target.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class VirusManager : Singleton<VirusManager> {
    Transform tra;

    public void LaunchVirus() {
        tra = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).
            Spawn("poisomboom", Singleton<GameManager>.main.ballInformation.GetPosition(), Quaternion.identity);
        RandomPoision();
    }

    void Update() {
        if(tra!=null)
        tra.position = Singleton<GameManager>.main.ballInformation.GetPosition();
    }

    private void RandomPoision() {
        List<GameObject> targetList = new List<GameObject>();
        if (!Singleton<GameManager>.main.IsBossWave()) {
            targetList.AddRange(Singleton<GameData>.main.enemyList);
        }
        else {
            targetList.AddRange(Singleton<GameData>.main.bossList);
        }
        // The count never exceeds the targets present: 3 enemies with a limit of 5 gives 3, and an
        // empty list gives 0.
        int virusNb = Mathf.Min(targetList.Count, GameGrobal.virusDisperseNb);
        int[] checkIndex = Helper.GetRandoms(virusNb, 0, targetList.Count);
        checkIndex.ToList().ForEach((key, value) =>
        {
            // Each value from checkIndex is used as an index into targetList.
            targetList[value].GetComponent<EnemyInformation>().EffectScript().Virus();
        });
    }

    public void CreateVirusBoom(Transform target)
    {
        Transform virusBoom = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).
            Spawn("Virus Check Ball", target.position, Quaternion.identity);
    }
}
