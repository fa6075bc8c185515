/*
 * Runs one pickup spot that holds a coin, a snowflake or a random treasure and refreshes it a
 * fixed time after it is collected. GenerateObject spawns the first object from the item pool and
 * links it back to this point. Collect records the time and hides the object, and Update refreshes
 * it once the type's reset time has passed. Coins and snowflakes reuse their object, while each
 * treasure refresh spawns a new one that may move up and down or along a path. Pause, interrupt
 * and time-scale events pass to the active object's SceneTreasure.
 */
using UnityEngine;
using System;

public class GameItemPoint : MonoBehaviour, DoTimeEvent 
{
    [Serializable]
    public class ItemMovePathInfo
    {
        public Transform[] pathPoint;
        public float needTime;

        /// <summary>
        /// Positions are read at call time, so the path matches where the point transforms are when
        /// the treasure spawns.
        /// </summary>
        public Vector3[] Path()
        {
            int length = this.pathPoint.Length;
            Vector3[] result = new Vector3[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = this.pathPoint[i].position;
            }
            return result;
        }
    }

	public ItemType itemType;
	public ITEM_IDLE_TYPE itemMoveType;
    public ItemMovePathInfo itemMovePathInfo;
	
	public GameObject obj;

	/// <summary>
	/// hasItem starts true, so no refresh happens until Collect clears it.
	/// </summary>
	private bool hasItem = true;
	private float _pickUpTime;
	private float _refreshDuration;
	private SceneTreasureMove _moveScript;
	private string getItemParticleName;
	private bool refreshEnabled = true;

	void Start ()
	{
		// Guide mode turns refresh off from the start. A later Pause(false) turns it back on.
		refreshEnabled = !GameGrobal.isGuide;
		getItemParticleName = string.Format("Get {0} Particle", itemType.ToString());
		SetRefreshDuration();
	}

	/// <summary>
	/// An itemType outside these three leaves the duration at 0.
	/// </summary>
	private void SetRefreshDuration()
	{
		if (itemType == ItemType.Coin)
		{
			_refreshDuration = GameGrobal.coinResetTime;
		}
		else if(itemType == ItemType.Snowflake)
		{
			_refreshDuration = GameGrobal.flakeResetTime;
		}
		else if(itemType == ItemType.Treasure)
		{
			_refreshDuration = GameGrobal.itemResetTime;
		}
	}

	public void GenerateObject()
	{
		if(itemType==ItemType.Coin)
		{
            obj = GamePoolManager.main.GetPool(GamePoolManager.PoolType.ItemPool).Spawn("Gold", transform.position, Quaternion.identity).gameObject;
			SetTreasureInfo(obj.transform, this);
		}else if(itemType==ItemType.Snowflake)
		{
            obj = GamePoolManager.main.GetPool(GamePoolManager.PoolType.ItemPool).Spawn("Snowflake", transform.position, Quaternion.identity).gameObject;
			SetTreasureInfo(obj.transform, this);
		}else if(itemType==ItemType.Treasure)
		{
			obj = GenerateTreasure(ItemType.Treasure, this);
		}
	}
	
	public GameObject GenerateTreasure(ItemType type, GameItemPoint point)
	{
		// The int overload of Random.Range excludes the upper bound, so ids 7 through 12 can be
		// chosen. Each id's TreasureType name picks the pool prefab.
		int id = UnityEngine.Random.Range(7, 13);

		Transform _obj = GamePoolManager.main.GetPool(GamePoolManager.PoolType.ItemPool).Spawn(string.Format("Treasure {0}", ((TreasureType) id).ToString()), point.transform.position, Quaternion.identity);
		SetTreasureInfo(_obj, point);
		switch (itemMoveType)
		{
			case ITEM_IDLE_TYPE.FIXED:
				
				break;
			
			case ITEM_IDLE_TYPE.UP_DOWN:
			case ITEM_IDLE_TYPE.MOVE_PATH:

				// Moving treasures get the path positions and needTime from itemMovePathInfo. The
				// script is kept so Collect can call it.
				_moveScript = _obj.GetComponent<SceneTreasureMove>();
				_moveScript.InitMoveType(itemMoveType, itemMovePathInfo.Path(), itemMovePathInfo.needTime);
				break;
		}
		return _obj.gameObject;
	}

	
	private void SetTreasureInfo(Transform obj, GameItemPoint point)
	{
		SceneTreasure info = obj.GetComponent<SceneTreasure>();
		info.SetTreasureInfo(point);
	}
	
	void Update ()
	{
		CheckPickUp();
	}

	private void CheckPickUp()
	{
		if (!refreshEnabled)
		{
			return;
		}
		// Elapsed time must exceed the duration: a coin collected at 100 s comes back on the first
		// frame after 125 s.
		if (!hasItem && (Time.time - _pickUpTime) > _refreshDuration)
		{
			hasItem = true;
			RefreshItem();
		}
	}

	void RefreshItem()
	{
		if (itemType == ItemType.Coin || itemType == ItemType.Snowflake)
		{
			// Coins and snowflakes reuse obj from GenerateObject. It is moved back to the point
			// and reset through InitInfo before it is shown again.
			obj.transform.position = this.transform.position;
			obj.SetActive(true);
			obj.BroadcastMessage("InitInfo");
		}
		else if (itemType == ItemType.Treasure)
		{
			// Each treasure refresh spawns a new random treasure and replaces obj with it.
			obj = GenerateTreasure(ItemType.Treasure, this);
		}
	}

	public void Collect()
	{
		// Collect reads obj, so GenerateObject must have run first.
		_pickUpTime = Time.time;
		hasItem = false;
		// The pickup particle is spawned at the object's position and handed straight back to the
		// pool with a delay argument of 3.
		GamePoolManager.main.GetPool(GamePoolManager.PoolType.ParticlePool).Despawn(GamePoolManager.main.GetPool(GamePoolManager.PoolType.ParticlePool).Spawn(getItemParticleName, obj.transform.position, Quaternion.identity), 3);
		switch (itemMoveType)
		{
			case ITEM_IDLE_TYPE.FIXED:
				
				break;
			
			case ITEM_IDLE_TYPE.UP_DOWN:
			case ITEM_IDLE_TYPE.MOVE_PATH:

				_moveScript.Collect();

				break;
		}
		// Once obj is inactive, Pause, Interrupt and SetTimeScale skip it until it reappears.
		obj.SetActive(false);
	}

    public void Pause(bool pause)
    {
        refreshEnabled = !pause;
        if (obj && obj.activeSelf) 
        {
            obj.GetComponent<SceneTreasure>().Pause(pause);
        }
    }

    public void Interrupt()
    {
        // Interrupt stops refresh until a later Pause(false) turns it back on.
        refreshEnabled = false;
        if (obj && obj.activeSelf)
        {
            obj.GetComponent<SceneTreasure>().Interrupt();
        }
    }

    public void SetTimeScale(float timeScale)
    {
        if (obj && obj.activeSelf)
        {
            obj.GetComponent<SceneTreasure>().SetTimeScale(timeScale);
        }
    }
}
