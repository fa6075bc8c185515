/*
 * Builds the lookup tables and per-level skill values that other scripts read during play, and
 * keeps lists of live enemies, bosses and eggs. Awake copies each skill's current-level duration
 * and cost into GameGrobal's static fields. It then indexes enemy definitions by id, and round
 * definitions both by id and by difficulty. All values come from Data.main tables at the level
 * saved in GameSave.main, so both must be loaded before this Awake runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameData : Singleton<GameData>
{
    public List<GameObject> enemyList = new List<GameObject>();
    public List<GameObject> bossList = new List<GameObject>();
    public List<Egg> eggList = new List<Egg>();
    public Dictionary<string, EnemyInfo> enemyBaseInfos = new Dictionary<string, EnemyInfo>();
    public Dictionary<string, RoundDetailing> enemyRoundBase = new Dictionary<string, RoundDetailing>();
	public Dictionary<int, List<string>> enemyRoundDifficultyDictionary = new Dictionary<int, List<string>>();

    void Awake()
    {
        // The two count fields, iceCubeCreateNb and missileCreateNb, are also filled from the
        // durations table. A skill at saved level 0 leaves its value at 0.
        GameGrobal.swordTime = this.GetCurrentSkillDuration(SkillType.Skill_Sword);
        GameGrobal.iceCubeCreateNb = this.GetCurrentSkillDuration(SkillType.Skill_IceRain);
        GameGrobal.missileCreateNb = this.GetCurrentSkillDuration(SkillType.Skill_Missile);
        GameGrobal.boomTime = this.GetCurrentSkillDuration(SkillType.Skill_Boom);
        GameGrobal.invincibleTime = this.GetCurrentSkillDuration(SkillType.Skill_Invincible);
        GameGrobal.freezeTime = this.GetCurrentSkillDuration(SkillType.Skill_Freeze);

        // Costs come from each skill's damages table at the current level, so a skill at level 0
        // costs 0.
        GameGrobal.swordCost = GetCurrentSkillDamage(SkillType.Skill_Sword);
        GameGrobal.iceRainCost = GetCurrentSkillDamage(SkillType.Skill_IceRain);
        GameGrobal.missileCost = GetCurrentSkillDamage(SkillType.Skill_Missile);
        GameGrobal.boomCost = GetCurrentSkillDamage(SkillType.Skill_Boom);
        GameGrobal.invincibleCost = GetCurrentSkillDamage(SkillType.Skill_Invincible);
        GameGrobal.freezeCost = GetCurrentSkillDamage(SkillType.Skill_Freeze);

        // Dictionary.Add throws on a repeated id, so a duplicate enemy or round id in the data
        // stops Awake partway through.
        this.SetDictionary<EnemyInfoDictionary, EnemyInfo>(Data.main.enemyInfos, enemyBaseInfos);
		for (int i = 0; i < Data.main.roundDetailingInfos.Count; i++) {
            RoundDetailing info = Data.main.roundDetailingInfos[i].info;
            enemyRoundBase.Add(info.id, info);
			// Rounds are grouped by difficulty in data order: rounds "a" then "b" both at
			// difficulty 2 give the entry 2 → ["a", "b"].
			int difficulty = info.difficulty;
			if (enemyRoundDifficultyDictionary.ContainsKey(difficulty))
			{
				enemyRoundDifficultyDictionary[difficulty].Add(info.id);
			}
			else
			{
				List<string> roundId = new List<string>();
				roundId.Add(info.id);
				enemyRoundDifficultyDictionary.Add(difficulty,roundId);
			}
        }
        
    }

    /// <summary>
    /// Copies each wrapper's id and info into the dictionary. Ids must be unique, because Add
    /// throws on a repeat.
    /// </summary>
    private void SetDictionary<T, U>(List<T> list, Dictionary<string, U> dictionary)where  T : DictionaryInfo<U>
    {
        for (int i = 0; i < list.Count; i++) {
            dictionary.Add(list[i].id, list[i].info);
        }
    }
   
    // 添加敌人.//
    public void AddEnemy(GameObject obj)
    {
        enemyList.Add(obj);
    }

    // 移除敌人.//
    public void RemoveEnemy(GameObject obj)
    {
        // AddEnemy does not check for duplicates, and Remove drops only the first match, so an
        // object added twice stays listed after one removal; removing an unlisted object does
        // nothing.
        if (enemyList.Contains(obj))
        {
            enemyList.Remove(obj);
        }
    }

    // 清除触发技能碰到的怪物.//
    public void ClearEnemyList()
    {
        enemyList.Clear();
    }

    // 添加Boss.//
    public void AddBoss(GameObject obj)
    {
        bossList.Add(obj);
    }

    // 移除Boss.//
    public void RemoveBoss(GameObject obj)
    {
        if (bossList.Contains(obj))
        {
            bossList.Remove(obj);
        }
    }

	public void AddEgg(Egg egg)
	{
		eggList.Add(egg);
	}

	public void RemoveEgg(Egg egg)
	{
		if (eggList.Contains(egg))
		{
			eggList.Remove(egg);
		}
	}

    // 当前等级技能的持续时间及使用消耗的金币.//
    public float GetCurrentSkillDuration(SkillType type)
    {
        // Saved levels start at 1 and table indexes at 0, so level 3 reads entry 2. Level 0 gives
        // -1 and returns 0 without reading the table. A level past the table's length throws.
        int level = GameSave.main.skillsLevel[(int)type] - 1;
        if (level < 0)
        {
            return 0;
        }
        
        
        return Data.main.skillsList[(int)type].durations[level];
    }

    public int GetCurrentSkillDamage(SkillType type)
    {
        // Uses the same level-to-index rule as GetCurrentSkillDuration, but reads the damages
        // table.
        int level = GameSave.main.skillsLevel[(int)type] - 1;
        if (level < 0)
        {
            return 0;
        }
        return Data.main.skillsList[(int)type].damages[level];
    }
}
