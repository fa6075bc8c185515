/*
 * Starts the lightning chain skill. LaunchThunder restarts a DoInvoke, built in Start, that calls
 * CheckRoundEnemy after 0.5 s. CheckRoundEnemy links a bolt from the ball to one target within 10
 * units: a normal enemy, or a boss on boss waves. AddThunder spawns bolts from the pool and keeps
 * them in thunderList. An interrupted bolt takes itself off the list through RemoveThunder.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThunderManager : Singleton<ThunderManager>
{
    private DoInvoke checkRoundEnemyCheckFirstEnemyInvoke;
    public List<Thunder> thunderList = new List<Thunder>();

    public void LaunchThunder()
    {
        checkRoundEnemyCheckFirstEnemyInvoke.RestartInvoke();
        // The list is cleared on every launch, so bolts from an earlier launch are no longer
        // tracked here.
        thunderList.Clear();
    }

    void Start()
    {
        checkRoundEnemyCheckFirstEnemyInvoke = new DoInvoke(this, "CheckRoundEnemy", 0.5f);
    }

    private void CheckRoundEnemy()
    {
		List<GameObject> checkList = new List<GameObject>();
        if (!Singleton<GameManager>.main.IsBossWave())
        {
            checkList.AddRange(Singleton<GameData>.main.enemyList);
         	// The copy is sorted with SortGameDistance around the ball's position. Only its first
         	// entry is then tested against the 10-unit range, so at most one target is hit per
         	// check.
         	checkList.Sort(new SortGameDistance(Singleton<GameManager>.main.ballInformation.GetPosition()));
            //检查是否处于10米距离，是的话插入闪电链
            if (checkList.Count > 0 && Vector3.Distance(Singleton<GameManager>.main.ballInformation.transform.position,
                checkList[0].transform.position) < 10f)
            {
                EnemyInformation tempInfo = checkList[0].GetComponent<EnemyInformation>();
                // A normal enemy is marked with the Thunder state and its body receives the bolt.
                // The bolt is made with needCheck left true, so a check ball spreads the chain
                // using GameGrobal.thunderDisperseTimes.
                tempInfo.AddState(NormalEnemyState.Thunder);
                Thunder tempThunder = AddThunder(Singleton<GameManager>.main.ballInformation.transform, checkList[0].transform, GameGrobal.thunderDisperseTimes);
                (tempInfo.BodyScript() as NormalEnemyBody).ThunderDied(tempThunder);
            }
        }
        else
        {
            checkList.AddRange(Singleton<GameData>.main.bossList);
         	checkList.Sort(new SortGameDistance(Singleton<GameManager>.main.ballInformation.GetPosition()));
            //检查是否处于10米距离，是的话插入闪电链
            if (checkList.Count > 0 && Vector3.Distance(Singleton<GameManager>.main.ballInformation.transform.position,
                checkList[0].transform.position) < 10f)
            {
                EnemyInformation tempInfo = checkList[0].GetComponent<EnemyInformation>();
                (tempInfo as BossInformation).Thunder(AddThunder(Singleton<GameManager>.main.ballInformation.transform, checkList[0].transform, GameGrobal.thunderDisperseTimes));
            }
        }
    }
        
    /// <summary>
    /// 闪电效果
    /// </summary>
    /// <param name="thunderFrom">起点</param>
    /// <param name="thunderTarget">终点</param>
    /// <param name="thunderTimes">闪电蔓延次数</param>
    /// <param name="needCheck">是否需要检测器</param>
    /// <returns>返回闪电脚本</returns>
    public Thunder AddThunder(Transform thunderFrom, Transform thunderTarget, int thunderTimes, bool needCheck = true)
    {
        Transform tempThunder = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).Spawn("Thunder");
        Thunder tempTh = tempThunder.GetComponent<Thunder>();
        tempTh.Init(thunderFrom, thunderTarget, thunderTimes, needCheck);
        // Pooled Thunder objects come back on later spawns, so the Contains check keeps each one
        // listed only once.
        if (!thunderList.Contains(tempTh))
            thunderList.Add(tempTh);
        return tempTh;
    }

    public void RemoveThunder(Thunder thunderScript)
    {
        if(thunderList.Contains(thunderScript))
        {
            thunderList.Remove(thunderScript);
        }
    }

}
