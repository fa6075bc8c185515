/*
 * Runs the chest-opening sequence. Draw picks the shard ids for one chest and starts the chest
 * animation, and the animation calls EndOfAnimation. ProcessShards then spawns one shard card per
 * pick at spaced intervals, and each DrawFinished call counts a finished card until all are done.
 * drawingState moves from IDLE to OPEN, SHARD and READY_TO_CLOSE, and back to IDLE in
 * CloseShardUI; a tap during OPEN or SHARD switches to SKIP and fast-forwards. After the last card
 * the game is saved and the current scene's panels are refreshed.
 */
using UnityEngine;
using System.Collections;

public class ChestManager : Singleton<ChestManager> 
{
	int[] drawList;
	Chest chestInfo;

	public GameObject background;

	//CHEST
	public GameObject chestPanel;
	public UnityEngine.UI.Image chestImage;
	public Sprite[] chestImages;
	public Animator animator;

	//SHARD
	public GameObject shardPanel;
	int shardsDrawed;

	//GENERAL
	public CHEST_DRAW_STATE drawingState;

	public GameObject[] shardCards;
	public ShardDraw[] shardsDraws;

	float offset;

	/// <summary>
	/// Seconds between spawned shard cards; a skip sets it to 0, and CloseShardUI restores it from
	/// tempTimeSave.
	/// </summary>
	float shardWaitTime = 2.5f;

	public GameObject closeButton;
	public UnityEngine.UI.Text closeButtonLabel;

	float tempTimeSave;

	//CHEST

	public void Draw(CHEST_TYPES chestType)
	{	
		animator.speed = 0.35f;
		tempTimeSave = shardWaitTime;
		// Ignored unless idle, so a second call during an opening does not restart it.
		if (drawingState == CHEST_DRAW_STATE.IDLE)
		{
			drawingState = CHEST_DRAW_STATE.OPEN;

			background.SetActive(true);
			chestImage.sprite = chestImages[(int)chestType];
			chestPanel.SetActive(true);


			Singleton<SoundManager>.main.PlaySound(PlaySoundType.OpenChest);
			animator.SetTrigger("Go");

			int speciality = -1;

			chestInfo = Singleton<Data>.main.chestsList[(int)chestType];
			drawList = new int[chestInfo.obtainItemTimes];

			shardsDraws = new ShardDraw[chestInfo.obtainItemTimes];

			// When the chest has a speciality rarity, one random slot gets that rarity and the
			// other slots roll normally.
			if (chestInfo.speciality > 0)
			{
				speciality = Random.Range(0, chestInfo.obtainItemTimes);
			}

			for (int i = 0; i < chestInfo.obtainItemTimes; i++)
			{
				if (i == speciality)
				{
					drawList[i] = GetRandomShardFromRarity(chestInfo.speciality);
				}
				else
				{
					drawList[i] = GetRandomShardFromRarity(GetRandomRarity(Random.Range(0, 100)));
				}
				// These two chest types replace every slot's pick with one fixed skin shard,
				// whatever was rolled.
				if (chestType == CHEST_TYPES.WATERMELON_CHEST)
				{
					drawList[i] = Singleton<Data>.main.ballSkinsList[2].shardId;//西瓜碎片
				}
				else if (chestType == CHEST_TYPES.PACMAN_CHEST)
				{
					drawList[i] = Singleton<Data>.main.ballSkinsList[11].shardId;//糖果碎片
				}
				
			}
		}
	}

	//CALL IN ANIMATION
	public void EndOfAnimation()
	{
		drawingState = CHEST_DRAW_STATE.SHARD;

		chestPanel.SetActive(false);
		shardPanel.SetActive(true);

		StartCoroutine(ProcessShards());
	}

	//SHARD
	IEnumerator ProcessShards()
	{
		for (int i = 0; i < drawList.Length; i++)
		{
			int rand = Random.Range(0, shardCards.Length);
			CreateShard(drawList[i], rand, i);
			yield return new WaitForSeconds(shardWaitTime);
		}
	}

	void CreateShard(int shardIndex, int cardType, int index)
	{
		GameObject go = Instantiate(shardCards[cardType]);
		go.transform.parent = shardPanel.transform;
		go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		go.transform.localPosition = Vector3.zero;

		// Cards are spaced evenly across the panel's inner width. With offset 0 and three cards,
		// the separator is 0.25 and the anchors sit at 0.25, 0.5 and 0.75.
		float separator = (1 - 2 * offset) / (drawList.Length + 1);

		RectTransform rt = go.GetComponent<RectTransform>();
		rt.anchorMin = new Vector2(offset + ((index + 1) * separator), 0.5f);
		rt.anchorMax = new Vector2(offset + ((index + 1) * separator), 0.5f);
		rt.anchoredPosition = Vector2.zero;

		ShardDraw shardDraw = go.GetComponent<ShardDraw>();
		shardDraw.Init(shardIndex);

		shardsDraws[index] = shardDraw;
	}

	public void SellShard(int index)
	{

		// sellType 1 pays gold and 2 pays diamonds; any other value pays nothing. The coin or
		// crystal display is refreshed only when a MainScene is present.
		if (Singleton<Data>.main.shardsList[index].sellType == 1)
		{
			Singleton<GameSave>.main.gold += Singleton<Data>.main.shardsList[index].sellPrice;
			if(FindObjectOfType<MainScene>())
			{
				Singleton<MainScene>.main.RefreshCoin();
			}
		}
		else if (Singleton<Data>.main.shardsList[index].sellType == 2)
		{
			Singleton<GameSave>.main.diamonds+= Singleton<Data>.main.shardsList[index].sellPrice;
			if (FindObjectOfType<MainScene>())
			{
				Singleton<MainScene>.main.RefreshCrystal();
			}
		}
	}

	/// <summary>
	/// Walks the cumulative probabilities until the roll falls below the running sum. With 60, 30
	/// and 10, a roll of 72 passes 60 and stops at 90, giving the second rarity. A roll beyond the
	/// total returns rarity 0.
	/// </summary>
	int GetRandomRarity(int randomNb)
	{
		int value = 0;

		int rarity = 0;

		for (int i = 0; i < chestInfo.probabilities.Length; i++)
		{
			value += chestInfo.probabilities[i].shardProbability;
			if (randomNb < value)
			{
				rarity = (int)chestInfo.probabilities[i].shardRarity;
				break;
			}
		}

		return rarity;
	}

	int GetRandomShardFromRarity(int rarity)
	{
		return Singleton<Data>.main.shardsRarityClassification[rarity].list[Random.Range(0, Singleton<Data>.main.shardsRarityClassification[rarity].list.Count)];
	}

	public void DrawFinished()
	{
		shardsDrawed++;
		if (shardsDrawed >= drawList.Length)
		{
			drawingState = CHEST_DRAW_STATE.READY_TO_CLOSE;
			closeButtonLabel.text = Localization.Get("CLOSE");
			closeButton.SetActive(true);
			
			//抽取之后立刻保存
			Time.timeScale = 1f;
			// Time scale is back to 1 here, undoing the 100× a skip may have set, before the save
			// and the scene refresh.
			Singleton<UserManager>.main.SaveData();


			if (Application.loadedLevelName.Equals("Main"))
			{
				if (Singleton<MainScene>.main._lastSelectPanelIndex == (int)BarType.Skill)
				{
					Singleton<SkillItemContainer>.main.Enable();
				}
				else if (Singleton<MainScene>.main._lastSelectPanelIndex == (int)BarType.Ornament)
				{
					Singleton<OrnamentItemContainer>.main.Enable();
				}
			}
			else if (Application.loadedLevelName.Equals("Demo 2"))
			{
				Singleton<GameResult>.main.DrawOver();
			}	
		}
	}

	public void CloseShardUI()
	{
		Button();
		shardsDrawed = 0;

		drawingState = CHEST_DRAW_STATE.IDLE;
		closeButton.SetActive(false);
		shardPanel.SetActive(false);
		background.SetActive(false);
		shardWaitTime = tempTimeSave;
		if (FindObjectOfType<MainVIP>())
		{
			Singleton<MainVIP>.main.CheckHadReward();
		}
	}

	void Update()
	{
		// A tap or click while opening or revealing skips the sequence: the waits between cards
		// drop to zero and time runs 100× faster, so the animations finish almost at once.
		if (drawingState == CHEST_DRAW_STATE.SHARD || drawingState == CHEST_DRAW_STATE.OPEN)
		{
			if ((Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
			{
				drawingState = CHEST_DRAW_STATE.SKIP;
				shardWaitTime = 0;
				Time.timeScale = 100f;
			}
		}
	}

	public void Button()
	{
		Singleton<SoundManager>.main.Button();
	}
}
