/*
 * Runs the main menu screen. On start it may grant a one-time 50-diamond guide reward, sets up the
 * network writer, localizes the labels and shows the gold and diamond totals. It then marks the
 * menu tabs that have something new. Tab changes arrive from OptionsManager.Select and reach
 * SetSelectBarPanelActive, which hides the current panel in barPanelsInfo, shows the new one and
 * resets the store when the player leaves it. SetNew walks the shard table and calls NewCheck for
 * each shard. NewCheck turns on a tab's "new" marker when that shard's item can be unlocked or
 * upgraded.
 */
using DG.Tweening;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using LumenWorks.Framework.IO.Csv;
using System.Security.Cryptography;
using System.Xml.Serialization;

public class MainScene : Singleton<MainScene>
{
	public Text coinLabel;
	public Text crystalLabel;

    public GameObject Popup;
    public GameObject FreeChest;
    public Text freeChestLabel;
    public Text startButtonLabel;
    public Text questsLabel;
	
    [System.Serializable]
	public class BarPanelInfo
	{
		 public GameObject go;
	}

	/// <summary>
	/// One entry per bar tab, indexed by the integer value of BarType; SetSelectBarPanelActive
	/// depends on that order.
	/// </summary>
	public List<BarPanelInfo> barPanelsInfo = new List<BarPanelInfo> ();

	/// <summary>
	/// Index of the panel now shown. It starts at 2, so the first switch deactivates panel 2
	/// whatever the scene has active.
	/// </summary>
	public int _lastSelectPanelIndex = 2;

  /// <summary>
  /// Scratch list rebuilt by every NewCheck call: ball skin unlock values, then animal skin unlock
  /// values, then skill levels, so a shard index reads the entry of its own item.
  /// </summary>
  public List<int> skinAndSkillUnlockList = new List<int>();

    private void Start()
    {
        // The flag is cleared as the reward is added, so the 50 diamonds are granted once each
        // time the flag is set.
        if (GameGrobal.guideReward)
        {
            GameGrobal.guideReward = false;
            GameSave.main.diamonds += 50;
            UserManager.main._guideEnd.SetActive(true);
        }

        NetWriter.SetUrl("203.0.113.10:9003");
        NetWriter.SetMd5Key("YOUR_MD5_KEY");
        freeChestLabel.text = Localization.Get("FREE");
        startButtonLabel.text = Localization.Get("STARTBUTTON");
        questsLabel.text = Localization.Get("MISSION");
        RefreshCoin();
        RefreshCrystal();
        Data.main.UnloadAnimalSkinsBundles();
        Data.main.UnloadBallSkinsBundles();
        SetNew();
    }

    public void StartGame()
    {
        GameSave.main.loadScene = "Demo 2";

        SceneManager.LoadSceneAsync("Loading2").allowSceneActivation = true;
    }

	/// <summary>
	/// Pools are looked up by the enum member's name, so each PoolType member must match the name
	/// of a registered pool.
	/// </summary>
	public SpawnPool GetPool(PoolType poolType)
	{
		return PoolManager.Pools [poolType.ToString ()];
	}
		

	public void OpenStore(STORE_PAGE page)
	{
		// OptionsManager treats the BarType value as an option index here.
		Singleton<OptionsManager>.main.Select ((int)BarType.Store);
		Singleton<MainStore>.main.SelectPanel (page);
	}

	public void SetSelectBarPanelActive(BarType barType)
	{
		int barTypeIndex = (int)barType;

		// Reselecting the current tab does nothing, so the store is not reset.
		if (barTypeIndex.Equals (this._lastSelectPanelIndex))
			return;

		this.barPanelsInfo [_lastSelectPanelIndex].go.SetActive (false);
		this.barPanelsInfo [barTypeIndex].go.SetActive (true);

		// Leaving the store puts it back on its diamonds page, so reopening it starts there.
		if (_lastSelectPanelIndex.Equals ((int)BarType.Store))
			Singleton<MainStore>.main.ResetPanel ();

		this._lastSelectPanelIndex = barTypeIndex;
	}

	public void RefreshCoin()
	{
		this.coinLabel.text = GameSave.main.gold.ToString();
		// Every refresh of either label also saves the user data.
		UserManager.main.SaveData ();
	}

	public void RefreshCrystal()
	{
		this.crystalLabel.text = GameSave.main.diamonds.ToString();
		UserManager.main.SaveData ();
	}

	public void OpenFreeChestWindow()
	{
		this.Popup.SetActive(true);
		this.FreeChest.SetActive(true);
		Singleton<FreeChestsMenu>.main.Enable();
	}

	public void SetNew()
	{
        // Index 0 and the index equal to the ball skin count are skipped; in the list NewCheck
        // builds, the latter is the first animal skin entry. With 10 ball skins, shards 0 and 10
        // are not checked.
        for (int i = 0; i < Data.main.shardsList.Count; i++)
        {
            if (i.Equals(0) || i.Equals(GameSave.main.ballSkinUnlocked.Length))
                continue;
            
            NewCheck(i, true);
        }
	}

    /// <summary>
    /// needSetActive goes straight to the marker, so a call with false can also clear it.
    /// </summary>
    public void NewCheck(int index, bool needSetActive)
    {
        skinAndSkillUnlockList.Clear();
        skinAndSkillUnlockList.AddRange(GameSave.main.ballSkinUnlocked);
        skinAndSkillUnlockList.AddRange(GameSave.main.animalSkinUnlocked);
        skinAndSkillUnlockList.AddRange(GameSave.main.skillsLevel);

		Shard shard = Data.main.shardsList[index];
        int shardBeenNeed = 0;
        int skillId = 0;
        int skillLevel = 0;

		// In state 1 only the item's own entry counts: a skin whose unlock value is 0, or a skill
		// below level 5, raises the tip.
		if (GameSave.main.shardsState[index] == 1)
        {
            if (shard.type != SHARD_TYPE.SKILL  && skinAndSkillUnlockList[index].Equals(0))
            {
                SetOptionNewTip(BarType.Ornament, needSetActive);
            }
            if (shard.type == SHARD_TYPE.SKILL && skinAndSkillUnlockList[index] < 5)
            {
                SetOptionNewTip(BarType.Skill, needSetActive);
            }
		}
        else
        {
            // Otherwise the tip shows once the collected shards reach the number needed. That is a
            // skin's shardNb, or for a skill the shardNbs entry at its current level: a level-2
            // skill with shardNbs {5,10,20} needs 20.
            switch (shard.type)
            {   
                case SHARD_TYPE.BALL:
                    shardBeenNeed = Data.main.ballSkinsList[Data.main.shardsIdToSkinIdList[index]].shardNb;
                    break;
                case SHARD_TYPE.ANIMAL:
                    shardBeenNeed = Data.main.animalSkinsList[Data.main.shardsIdToSkinIdList[index]].shardNb;
                    break;
                case SHARD_TYPE.SKILL:
                    skillId = Data.main.shardsIdToSkinIdList[index];
                    skillLevel = GameSave.main.skillsLevel[skillId];
                    shardBeenNeed = Data.main.skillsList[skillId].shardNbs[skillLevel];
                    break;
                // An unknown type leaves the requirement at 0, so any non-negative count passes
                // below and the ornament tip is set.
                default:
                    Debug.LogError("type problem");
                    break;                
            }

            if (GameSave.main.shardsNumber[index] >= shardBeenNeed)
            {
                if (shard.type != SHARD_TYPE.SKILL)
                {
                    SetOptionNewTip(BarType.Ornament, needSetActive);
                }
                else
                {
                    SetOptionNewTip(BarType.Skill, needSetActive);
                }
            }
        }
    }
    
	public void SetOptionNewTip(BarType type,bool active)
	{
		// The BarType value indexes optionInfos directly.
		Singleton<OptionsManager>.main.optionInfos [(int)type].newTip.SetActive (active);
	}
}
