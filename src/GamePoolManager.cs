/*
 * Looks up object pools by enum name and, as a coroutine, registers the equipped animal skin's
 * enemy prefabs in the enemy pool. It gets the prefabs from asset bundles or from Resources, based
 * on GameManager.loadResourceType. It then adds each prefab to the pool as a prefab pool that
 * creates no instances up front and culls idle ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class GamePoolManager : Singleton<GamePoolManager>
{

	public enum PoolType
	{
		/// <summary>
		/// Numbering starts at 1, but GetPool looks pools up by member name, so each name must
		/// match a pool registered in PoolManager.Pools.
		/// </summary>
		ItemPool = 1,
		ParticlePool,
		AlertCirclePool,
		DestinationMarkPool,
		EnemyPool,
		LocationPool,
		BallSkillEffectPool,
        UIEffectPool,
        EffectPool,
        BossSkillEffectPool,
        BallTailing,
        CameraPool
    }

    /// <summary>
    /// Filled by InitEnemyPool and only ever appended to, so running that coroutine twice registers
    /// the prefabs again.
    /// </summary>
    public List<Transform> enemysPres = new List<Transform>();


    public IEnumerator InitEnemyPool()
    {
        var pool = GetPool(PoolType.EnemyPool);

        if (Singleton<GameManager>.main.loadResourceType.Equals(LoadResourceType.Bundle))
        {
            int enemyNb = Enum.GetValues(typeof(EnemyType)).Length;
            // Casting i to EnemyType assumes the enum runs from 0 without gaps.
            for (int i = 0; i < enemyNb; i++)
            {
                yield return StartCoroutine(Singleton<Data>.main.LoadAnimalSkinFromBundle((ANIMAL_SKINS)Singleton<GameSave>.main.animalSkinEquipped, (EnemyType)i));
                // Data.loadedAnimal is read only after the yield has finished the load for this
                // enemy type.
                enemysPres.Add(((GameObject)Singleton<Data>.main.loadedAnimal).transform);
            }
        }
        else
        {
            var enemyPath = string.Format("Skin/Enemy/{0}", (ANIMAL_SKINS)Singleton<GameSave>.main.animalSkinEquipped);
            enemysPres.AddRange(Resources.LoadAll<Transform>(enemyPath));
        }

        for (int i = 0; i < enemysPres.Count; i++)
        {
            //创建动物预设池
            var prefabPool = new PrefabPool(enemysPres[i]);
            prefabPool.preloadAmount = 0;
            prefabPool.cullDespawned = true;
            // More than 10 despawned instances are destroyed after 20 seconds, at most 30 per cull
            // pass.
            prefabPool.cullAbove = 10;
            prefabPool.cullDelay = 20;
            prefabPool.cullMaxPerPass = 30;
            pool._perPrefabPoolOptions.Add(prefabPool);
            pool.CreatePrefabPool(prefabPool);
        }
    }

    public SpawnPool GetPool(PoolType type)
	{
		return PoolManager.Pools[type.ToString()];
	}
}
