/*
 * Spawns the enemies of the current round. Each spawn copies a base definition, scales its health
 * and speed by the round's coefficients and takes an instance from the enemy pool. Start registers
 * with GameManager for pause, interrupt and time-scale events and sets up a delayed call to
 * StartCreate, which Create restarts. Once creation is enabled, Update asks GameManager for the
 * next round while the round type is Time. Batches go through CreateEnemy(id, nb), whose coroutine
 * honours the pause flag.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class GameEnemy : Singleton<GameEnemy>, DoTimeEvent
{
	public Transform randomPointPanel;
	public Transform createEnemyParent;
	private bool canCreate;
    private bool isPause;
	private DoInvoke canCreateInvoke;

	void Start ()
	{
        GameManager.main.AddTimeEvent<GameEnemy>(this);
		isPause = false;
		canCreateInvoke = new DoInvoke(this, "StartCreate", 3f, false, 1f);
	}

	public void Create()
	{
		canCreateInvoke.RestartInvoke(1f);
	}

	void StartCreate ()
	{
        SetCreateEnabled(true, false);
	}

	void Update ()
	{
        // This is checked every frame, so CreateNextRound is called on each frame in which all
        // three conditions hold. Pausing or disabling creation stops the calls.
        if (!isPause && canCreate && GameManager.main.nextRoundType.Equals(CreateNextRoundType.Time))
        {
            GameManager.main.CreateNextRound();
        }
	}

    public void SetCreateEnabled(bool enabled, bool stopCoroutine = false)
    {
        canCreate = enabled;
        if (stopCoroutine)
        {
            // CreateEnemy starts ICreateEnemy from an enumerator, which StopCoroutine by name does not reach.
            StopAllCoroutines();
        }
    }

    public void CreateEnemy(int id, int nb)
    {
        StartCoroutine(ICreateEnemy(id, nb));
    }

    IEnumerator ICreateEnemy(int id, int nb)
    {
		int nbTemp = 0;
		// Paused frames still wait but are not counted, so a pause delays the batch instead of
		// dropping enemies. With nb 5 and no pause, spawns fall at about 0, 0.03, 0.06, 0.09 and
		// 0.12 seconds. An nb of 0 or less spawns nothing.
		while (nbTemp < nb)
		{
            if (!isPause)
            {
				// The id is looked up as its decimal string. An id missing from enemyBaseInfos
				// throws here and ends the coroutine.
				CreateEnemy(GameData.main.enemyBaseInfos[id.ToString()]);
				nbTemp++;
            }
            yield return new WaitForSeconds(GameGrobal.deltaTime);
		}
    }

    void CreateEnemy(EnemyInfo baseInfo)
    {
        // Working on a fresh copy keeps the scaling below from changing the shared base entry in
        // GameData.
        EnemyInfo info = new EnemyInfo();
        info.id = baseInfo.id;
        info.name = baseInfo.name;
        info.moveSpeed = baseInfo.moveSpeed;
        info.maxiBlood = baseInfo.maxiBlood;
        info.isBoss = baseInfo.isBoss;

        // Health is scaled and then floored: 101 with a coefficient of 0.5 gives 50.
        info.maxiBlood = Mathf.FloorToInt(info.maxiBlood * GameManager.main.enemyRoundInfo.info.hpCoefficient);

        Transform enemy;
        // The pool prefab name joins the enemy-type enum name and the equipped-skin enum name with
        // an underscore.
        string name = string.Format("{0}_{1}", (EnemyType) int.Parse(info.id), (ANIMAL_SKINS)GameSave.main.animalSkinEquipped);
        if (!info.isBoss)
        {
            // A random child of createEnemyParent is the centre. The offset lies within 2 units on
            // the XZ plane and keeps the centre's height before being passed to
            // Helper.GetRaycastPoint.
            Vector3 createCenterPos = createEnemyParent.GetChild(UnityEngine.Random.Range(0, createEnemyParent.childCount)).position;
            float radius = 2f;
            Vector2 point = UnityEngine.Random.insideUnitCircle * radius;
            Vector3 finalPoint = new Vector3(point.x + createCenterPos.x, createCenterPos.y, createCenterPos.z + point.y);
            enemy = GamePoolManager.main.GetPool(GamePoolManager.PoolType.EnemyPool).Spawn(name, Helper.GetRaycastPoint(finalPoint, Vector3.down, 9), Quaternion.Euler(new Vector3(0, 180, 0)));

            // Speed is stored as text and parsed with the invariant culture so a decimal point
            // reads the same on every locale: "2.5" with a coefficient of 1.2 becomes "3".
            info.moveSpeed = (float.Parse(info.moveSpeed, CultureInfo.InvariantCulture) * GameManager.main.enemyRoundInfo.info.speedCoefficient).ToString(CultureInfo.InvariantCulture);

            if (GameGrobal.isGuide)
            {
                info.moveSpeed = "5";
            }
            
        }
        else
        {
            enemy = GamePoolManager.main.GetPool(GamePoolManager.PoolType.EnemyPool).Spawn(name, Helper.GetRaycastPoint(GameManager.main.bossCreatePosition.position, Vector3.down, 9), Quaternion.identity);
            // Boss speed holds two comma-separated values, and each is scaled on its own: "1,2"
            // with 1.5 gives "1.5,3". A value with no comma throws.
            string[] points = info.moveSpeed.Split(',');
            info.moveSpeed = string.Format("{0},{1}", (float.Parse(points[0], CultureInfo.InvariantCulture) * GameManager.main.enemyRoundInfo.info.speedCoefficient).ToString(CultureInfo.InvariantCulture), (float.Parse(points[1], CultureInfo.InvariantCulture) * GameManager.main.enemyRoundInfo.info.speedCoefficient).ToString(CultureInfo.InvariantCulture));
        }
        EnemyInformation script = enemy.GetComponent<EnemyInformation>();
        script.InitInfo(info);
    }

    public void Pause(bool pause)
    {
        isPause = pause;
        // Forwarding the flag keeps the delayed StartCreate from firing while the game is paused.
        canCreateInvoke.Pause(pause);
    }

    public void Interrupt()
    {
        // Only the pending StartCreate call is cancelled. canCreate and any running spawn
        // coroutines are left as they are.
        canCreateInvoke.CancelInvoke(false);
    }

    public void SetTimeScale(float timeScale)
    {
    }
}
