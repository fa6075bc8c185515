/*
 * Drives the free-rewards panel: two timed chests, a chest unlocked by a wave count, and a daily
 * allowance of rewarded ads for diamonds. Time comes from the Date header of a web response rather
 * than the device clock. SyncTime repeats the request until the header parses, then starts both
 * countdowns and runs the daily reset. Each countdown ticks once per second and enables its chest
 * button at zero. Collect opens the chest through ChestManager and, for the timed chests, stores a
 * freshly fetched time as the next start; CheckHasNew shows newTip while any chest button is
 * usable.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class FreeChestsMenu : Singleton<FreeChestsMenu> 
{
	public Text title;
	public Text[] chestTitles;

	public UnityEngine.UI.Button[] chestButtons;

	public bool getTimeSuccess = false;

	public DateTime dt;

	private string hours;
	private string mins;
	private string secs;
	public Text[] freeChestTimeTexts;
	public int[] freeChestTime;

	public GameObject freeChestPanel;


	public Image scoreChestProgress;
	public Text scoreChestProgressLabel;

	public Text adText;
	public GameObject adGo;

	public GameObject newTip;

	void Awake()
	{
		title.text = Localization.Get("ACTIVEREWARDS");
		GetUnits();
		chestTitles[0].text = Localization.Get(Singleton<Data>.main.chestsList[(int)CHEST_TYPES.GOLD_CHEST].name);
		chestTitles[1].text = Localization.Get(Singleton<Data>.main.chestsList[(int)CHEST_TYPES.DIAM_CHEST].name);
		chestTitles[2].text = Localization.Get("SCORE_CHEST");
		adText.text = Localization.Get("FREESTORE");
		StartCoroutine(SyncTime());
		// Buttons stay disabled until the time is synced and a countdown reaches zero; only the
		// score chest can become usable at once, just below.
		chestButtons[0].interactable = false;
		chestButtons[1].interactable = false;
		chestButtons[2].interactable = false;

		if (Singleton<GameSave>.main.freeDiamondsNumber < 1)
		{
			adGo.SetActive(false);
		}
		else
		{
			adGo.SetActive(true);	
		}


		if (Singleton<GameSave>.main.freeScoreChestWaveNb >= GameGrobal.scoreChestWaveNb)
		{
			SetCollectChest(2);
		}

	}

	public void Enable()
	{
		GetUnits();
		UpdateScoreChest();
	}


	void GetUnits()
	{
		hours = Localization.Get("H");
		mins = Localization.Get("M");
		secs = Localization.Get("S");
	}
	IEnumerator SyncTime()
	{
		yield return StartCoroutine(GetTime());
		// Retries with no pause beyond the request itself until a Date header parses.
		while (!getTimeSuccess)
		{
			yield return StartCoroutine(GetTime());
		}
		StartCoroutine(UpdateFreeGoldChestTime());
		StartCoroutine(UpdateFreeDiamChestTime());

		RefreshFreeDiams();
	}

	public IEnumerator GetTime()
	{
		getTimeSuccess = false;

		using (WWW wwwEnable = new WWW(NetWriter.Redirect("http://www.bing.com")))
		{
			yield return wwwEnable;
			if (wwwEnable.error != null)
			{
				Debug.LogError("WWW download had an error:" + wwwEnable.error);
			}
			else
			{
				// The header is split on spaces into weekday, day, month abbreviation, year, time
				// and zone, and the time is split on colons. An unknown month falls back to 1, and
				// the result keeps the header's GMT clock.
				string date = wwwEnable.responseHeaders["DATE"];

				int year = int.Parse(date.Split(' ')[3]);
				int month;
				#region BigSwitch
				switch (date.Split(' ')[2])
				{
					case "Jan":
						month = 1;
						break;
					case "Feb":
						month = 2;
						break;
					case "Mar":
						month = 3;
						break;
					case "Apr":
						month = 4;
						break;
					case "May":
						month = 5;
						break;
					case "Jun":
						month = 6;
						break;
					case "Jul":
						month = 7;
						break;
					case "Aug":
						month = 8;
						break;
					case "Sep":
						month = 9;
						break;
					case "Oct":
						month = 10;
						break;
					case "Nov":
						month = 11;
						break;
					case "Dec":
						month = 12;
						break;
					default:
						month = 1;
						break;
				}
				#endregion
				int day = int.Parse(date.Split(' ')[1]);
				int hour = int.Parse(date.Split(' ')[4].Split(':')[0]);
				int minute = int.Parse(date.Split(' ')[4].Split(':')[1]);
				int second = int.Parse(date.Split(' ')[4].Split(':')[2]);

				// Shared by both countdowns, the daily reset and the timers stored after Collect;
				// it changes only when a fetch succeeds.
				dt = new DateTime(year, month, day, hour, minute, second);

				getTimeSuccess = true;
			}
		}
	}

	IEnumerator UpdateFreeGoldChestTime()
	{
		// Ticks are 100-nanosecond units, so dividing by 10,000,000 gives the seconds since the
		// stored start. The remaining time is the chest interval minus the elapsed time: with an
		// interval of 14400 and 3600 seconds elapsed, 10800 remain. Zero or less skips the loop,
		// so the chest is collectable at once.
		freeChestTime[0] = (int)(GameGrobal.freeGoldChestTime - (dt.Ticks - long.Parse(Singleton<GameSave>.main.freeGoldChestTimer)) / 10000000f);

		while (freeChestTime[0] > 0)
		{
			// Over an hour shows hours and minutes, and over a minute shows minutes and seconds:
			// 3725 shows 1 hour 2 minutes, and 125 shows 2 minutes 5 seconds.
			if (freeChestTime[0] > 3600)
			{
				freeChestTimeTexts[0].text = string.Format("{0}" + hours + "{1}" + mins, freeChestTime[0] / 3600, (freeChestTime[0] % 3600) / 60);
			}
			else if (freeChestTime[0] > 60)
			{
				freeChestTimeTexts[0].text = string.Format("{0}" + mins + "{1}" + secs, (freeChestTime[0] % 3600) / 60, freeChestTime[0] % 60);
			}
			else
			{
				freeChestTimeTexts[0].text = string.Format("{0}" + secs, freeChestTime[0] % 60);
			}
			yield return new WaitForSeconds(1);
			freeChestTime[0]--;
		}

		SetCollectChest(0);
	}

	IEnumerator UpdateFreeDiamChestTime()
	{
		// The same countdown as the gold chest, using the diamond chest's interval, stored start
		// and label.
		freeChestTime[1] = (int)(GameGrobal.freeDiamChestTime - (dt.Ticks - long.Parse(Singleton<GameSave>.main.freeDiamondChestTimer)) / 10000000f);

		while (freeChestTime[1] > 0)
		{
			if (freeChestTime[1] > 3600)
			{
				freeChestTimeTexts[1].text = string.Format("{0}" + hours + "{1}" + mins, freeChestTime[1] / 3600, (freeChestTime[1] % 3600) / 60);
			}
			else if (freeChestTime[1] > 60)
			{
				freeChestTimeTexts[1].text = string.Format("{0}" + mins + "{1}" + secs, (freeChestTime[1] % 3600) / 60, freeChestTime[1] % 60);
			}
			else
			{
				freeChestTimeTexts[1].text = string.Format("{0}" + secs, freeChestTime[1] % 60);
			}
			yield return new WaitForSeconds(1);
			freeChestTime[1]--;
		}

		SetCollectChest(1);
	}


	void UpdateScoreChest()
	{
		// The bar and label show waves collected against waves needed; reaching the target swaps
		// the bar for the collect button.
		scoreChestProgress.fillAmount = Singleton<GameSave>.main.freeScoreChestWaveNb / (float)GameGrobal.scoreChestWaveNb;
		scoreChestProgressLabel.text = Singleton<GameSave>.main.freeScoreChestWaveNb + "/" + GameGrobal.scoreChestWaveNb;

		if (Singleton<GameSave>.main.freeScoreChestWaveNb >= GameGrobal.scoreChestWaveNb)
		{
			SetCollectChest(2);
		}
	}

	void SetCollectChest(int index)
	{
		freeChestTimeTexts[index].text = Localization.Get("GET");
		chestButtons[index].interactable = true;

		if (index == 2)
		{
			chestButtons[2].gameObject.SetActive(true);
			scoreChestProgress.transform.parent.gameObject.SetActive(false);
		}

		CheckHasNew();
	}

	public void Collect(int index)
	{
		Singleton<SoundManager>.main.Button();

		if (index == 0)
		{
			Singleton<QuestsManager>.main.UpdateQuest(QUEST_TYPE.OPENED_CHEST, 1);
			// The countdown restarts only after a fresh time fetch inside UpdateFreeChestTime,
			// while the chest draw starts right away.
			StartCoroutine(UpdateFreeChestTime(0));
			chestButtons[index].interactable = false;
			Singleton<ChestManager>.main.Draw(CHEST_TYPES.GOLD_CHEST);
		}
		else if (index == 1)
		{
			Singleton<QuestsManager>.main.UpdateQuest(QUEST_TYPE.OPENED_CHEST, 1);
			StartCoroutine(UpdateFreeChestTime(1));
			chestButtons[index].interactable = false;
			Singleton<ChestManager>.main.Draw(CHEST_TYPES.DIAM_CHEST);
		}
		else
		{
			Singleton<QuestsManager>.main.UpdateQuest(QUEST_TYPE.OPENED_CHEST, 1);
			chestButtons[2].gameObject.SetActive(false);
			chestButtons[index].interactable = false;
			scoreChestProgress.transform.parent.gameObject.SetActive(true);
			// A roll of 0–99 is checked against rising cut-offs in scoreChestPercentages; a roll
			// above all three opens a FREE_CHEST.
			int rand = UnityEngine.Random.Range(0, 100);
			// Only the target is subtracted, so extra waves carry over: 13 waves against a target
			// of 10 leave 3.
			Singleton<GameSave>.main.freeScoreChestWaveNb -= GameGrobal.scoreChestWaveNb;
			
			if (rand < GameGrobal.scoreChestPercentages[0])
			{
				Singleton<ChestManager>.main.Draw(CHEST_TYPES.FREE_CHEST);
			}
			else if (rand < GameGrobal.scoreChestPercentages[1])
			{
				Singleton<ChestManager>.main.Draw(CHEST_TYPES.WATERMELON_CHEST);
			}
			else if (rand < GameGrobal.scoreChestPercentages[2])
			{
				Singleton<ChestManager>.main.Draw(CHEST_TYPES.PACMAN_CHEST);
			}
			else
			{
				Singleton<ChestManager>.main.Draw(CHEST_TYPES.FREE_CHEST);
			}

			GetUnits();
			UpdateScoreChest();
		}

		CheckHasNew();
	}

	/// <summary>
	/// Waits for a successful fetch, saves its ticks as the chest's new start, then starts a fresh
	/// countdown from the full interval.
	/// </summary>
	public IEnumerator UpdateFreeChestTime(int index)
	{
		yield return StartCoroutine(GetTime());
		while (!getTimeSuccess)
		{
			yield return StartCoroutine(GetTime());
		}
		if (index == 0)
		{
			Singleton<GameSave>.main.freeGoldChestTimer = dt.Ticks.ToString();
			StartCoroutine(UpdateFreeGoldChestTime());
		}
		else if (index == 1)
		{
			Singleton<GameSave>.main.freeDiamondChestTimer = dt.Ticks.ToString();
			StartCoroutine(UpdateFreeDiamChestTime());
		}
	}

	public void Close()
	{
		freeChestPanel.SetActive(false);
		freeChestPanel.transform.parent.gameObject.SetActive(false);
	}

	void CheckHasNew()
	{
		bool hasNew = false;
		for (int i = 0; i < chestButtons.Length; i++)
		{
			if (chestButtons[i].interactable)
			{
				hasNew = true;
				break;
			}
		}
		newTip.SetActive(hasNew);
	}

	public void RefreshFreeDiams()
	{
		// The key is the year followed by a two-digit month and day, so it changes once per
		// calendar day of the fetched time. On a new day the ad allowance returns to 5, quest
		// progress and state are replaced by zeroed arrays sized to the quest list, and the save
		// is written.
		if (Singleton<GameSave>.main.freeDiamondsTimer != dt.Year + "" + dt.Month.ToString("00") + "" + dt.Day.ToString("00"))
		{
			Singleton<GameSave>.main.freeDiamondsNumber = 5;
			adGo.SetActive(true);
			Singleton<GameSave>.main.freeDiamondsTimer = dt.Year + "" + dt.Month.ToString("00") + "" + dt.Day.ToString("00");
			Singleton<GameSave>.main.questProgress = new int[Singleton<Data>.main.quests.Count];
			Singleton<GameSave>.main.questState = new int[Singleton<Data>.main.quests.Count];
			Singleton<QuestsManager>.main.UpdateCard();
			Singleton<UserManager>.main.SaveData();
		}
	}

	public void ShowAd()
	{
		if (Advertisement.IsReady())
		{
			// Game audio is muted while the ad plays; HandleShowResult restores it for each of the
			// three results.
			AudioListener.volume = 0f;
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResult;
			Advertisement.Show(null, options);
		}
	}

	void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			// Only a finished ad pays 2 diamonds and uses one of the day's allowance; the ad
			// button hides once none remain.
			case ShowResult.Finished:
				AudioListener.volume = 1f;
				Singleton<MainTip>.main.Tip(Localization.Get("BTAINED") + "   " + 2, false, 2);
				Singleton<GameSave>.main.diamonds += 2;
				Singleton<MainScene>.main.RefreshCrystal();
				Singleton<GameSave>.main.freeDiamondsNumber--;
				if (Singleton<GameSave>.main.freeDiamondsNumber < 1)
				{
					adGo.SetActive(false);
				}
				else
				{
					adGo.SetActive(true);
				}
				break;
			case ShowResult.Skipped:
				AudioListener.volume = 1f;
				break;
			case ShowResult.Failed:
				AudioListener.volume = 1f;
				break;
		}
	}
}
