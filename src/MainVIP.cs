/*
 * Computes VIP levels from the diamonds stored in GameSave.VIPDiamonds against the per-level costs
 * in Data.main.vipLevelInfo, and hands out level rewards. Awake caches the top level and the total
 * cost, then RefreshInfo updates the label, raises the saved level and marks each newly reached
 * level's reward as pending. CheckHadReward picks the first pending reward and shows its tip, and
 * GetReward pays it out. VIPHadReward holds one state per level: 0 untouched, 1 pending, 2
 * claimed. Level 3 has an extra state, 3, for its second chest. OpenVIP fills the panel and
 * animates the progress bar.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[System.Serializable]
public class VIPDisplay
{
    public GameObject dispalyObj;
    public Text diamonsLabel;
    public Text levelDisplayLabel;
}

public class MainVIP : Singleton<MainVIP>
{
    public GameObject popUPPanel;
    public GameObject vipPanel;
    public Text vipLevelLabel;
    public Image progressBar;
    public Text progressLabel;
    public VIPDisplay leftDispaly;
    public VIPDisplay rightDisaply;

    public GameObject[] getLevelMark;

    public GameObject tipObj;
    public Text unlockVIPNbLabel;
    public Text tipDiamondEvent;

    public GameObject rareObj;
    public GameObject legendObj;

    public Text getCoinLabel;

    /// <summary>
    /// Kept so that CloseVIP can stop the progress animation.
    /// </summary>
    private Tween barTween;

    #region VIP LEVEL CAL
    /// <summary>
    /// A working counter reset by GetVIPLevel and increased by GetLevelByDiamon, not a stored
    /// result.
    /// </summary>
    private int vipLevel;
    private int currentVIPDiamond;
    private VIPLevelInfo nextLevelInfo;
    private VIPLevelInfo currentLevelInfo;
    private bool isMaxiLevel = false;
    private int maxiVIPLevel;
    private int totalNeedDiamon = 0;
    #endregion

    private int drawLevelReward;

    private void Awake()
    {
        // Levels run from 0 to Count-1. Both cached values must be set before RefreshInfo, which
        // calls GetVIPLevel.
        maxiVIPLevel = Data.main.vipLevelInfo.Count - 1;
        foreach (var item in Data.main.vipLevelInfo)
        {
            totalNeedDiamon += item.levelNeedDiamons;
        }
        RefreshInfo();
    }

    // Use this for initialization
    void Start ()
    {
        tipDiamondEvent.text = Localization.Get("VIPTIP");
        CheckHadReward();
    }

    public void OnDisplay()
    {
        // Diamonds are clamped to 0 through the total of all costs; reaching past the total flags
        // the top level.
        isMaxiLevel = false;
        currentVIPDiamond = GameSave.main.VIPDiamonds;
        int currentLevel = GetVIPLevel();
        if (currentVIPDiamond < 0)
        {
            currentVIPDiamond = 0;
        }
        else if (currentVIPDiamond > totalNeedDiamon)
        {
            currentVIPDiamond = totalNeedDiamon;
            isMaxiLevel = true;
        }
            

        for (int i = 0; i < getLevelMark.Length; i++)
        {
            // Marks the levels already reached: at level 2, marks 0 and 1 are on.
            getLevelMark[i].SetActive(i < currentLevel);
        }

        leftDispaly.dispalyObj.SetActive(currentLevel > 0);
        // The left side is capped one below the top and the right side at the top. With 4 entries
        // at level 3, the panel shows VIP.2 and VIP.3.
        int currentLevelClamp = Mathf.Clamp(currentLevel, 0, maxiVIPLevel - 1);
        currentLevelInfo = Data.main.vipLevelInfo[currentLevelClamp];
        leftDispaly.diamonsLabel.text = FormatDiamon(currentLevelInfo.levelNeedDiamons);
        leftDispaly.levelDisplayLabel.text = string.Format("VIP.{0}", currentLevelClamp);
        leftDispaly.levelDisplayLabel.color = currentLevelInfo.levelDisplayLabelColor;

        int nextLevelClamp = Mathf.Clamp(currentLevel + 1, 0, maxiVIPLevel);
        nextLevelInfo = Data.main.vipLevelInfo[nextLevelClamp];
        rightDisaply.levelDisplayLabel.text = string.Format("VIP.{0}", nextLevelClamp);
        rightDisaply.levelDisplayLabel.color = nextLevelInfo.levelDisplayLabelColor;

        rightDisaply.diamonsLabel.text = FormatDiamon(nextLevelInfo.levelNeedDiamons);

        // Progress is the diamonds beyond the cost of levels 0 through current. With costs
        // {0,100,300}, 250 diamonds give level 1: 250 minus 100 is 150 of 300, a half bar.
        int currentDiamonNb = currentVIPDiamond - GetLevelAllNeedDiamonds(Mathf.Clamp(currentLevel, 0, maxiVIPLevel - 1));
        if (currentDiamonNb < 0)
            currentDiamonNb = 0;
        int nextDiamonNb = nextLevelInfo.levelNeedDiamons;
        float barPercent = currentDiamonNb / (float)nextDiamonNb;

        progressBar.fillAmount = 0f;
        // Because the tween is speed based, 1.5 is fill per second, so a full bar takes about 0.67
        // s. The label counts up with the elapsed percentage until it reaches currentDiamonNb.
        barTween = progressBar.DOFillAmount(barPercent, 1.5f)
                            .SetEase(Ease.Linear)
                            .SetSpeedBased()
                            .OnUpdate(() => {
                                progressLabel.text = string.Format("{0}/{1}",(currentDiamonNb > 0 ? Mathf.FloorToInt(currentDiamonNb * barTween.ElapsedPercentage()) : 0), nextDiamonNb);
                            });

    }

    public void CheckHadReward()
    {
        #region only tips show
        // Stops at the first level whose reward is pending. Level 3 in state 2 also matches, and
        // DisplayTip then claims its second chest straight away.
        for (int i = 1; i <= maxiVIPLevel; i++)
        {
            if (i <= GameSave.main.VIPLevel && GameSave.main.VIPHadReward[i] == 1)
            {
                drawLevelReward = i;
                DisplayTip();
                break;
            }

            if (i == 3 && GameSave.main.VIPHadReward[3] == 2)
            {
                drawLevelReward = i;
                DisplayTip();
                break;
            }
        }
        #endregion
    }

    public void RefreshInfo()
    {
        int currentLevel = GetVIPLevel();
        vipLevelLabel.text = string.Format("VIP.{0}", currentLevel);

        // Acts only when the level has risen past the saved one. It marks every reached level
        // still in state 0 as pending and saves before any tip shows.
        if (GameSave.main.VIPLevel < currentLevel)
        {
            GameSave.main.VIPLevel = currentLevel;

            for (int i = 1; i <= maxiVIPLevel; i++)
            {
                if (i <= currentLevel && GameSave.main.VIPHadReward[i] == 0)
                {
                    GameSave.main.VIPHadReward[i] = 1;
                }
            }
           
            UserManager.main.SaveData();

			CheckHadReward ();
        }
		
    }
    
    string FormatDiamon(int value)
    {
        string displayString = value.ToString();

        // 1500 gives kNumber 1 and k_value 0.5, shown as "1.5k"; values up to 999 stay plain.
        if (value > 999)
        {
            int kNumber = Mathf.FloorToInt(value / 1000);
            float k_value = (value - kNumber * 1000) / 1000.0f;

            displayString = string.Format("{0}k", kNumber + k_value);
        }
        return displayString;
    }

    int GetVIPLevel()
    {
        vipLevel = 0;
        GetLevelByDiamon(GameSave.main.VIPDiamonds, 1);

        return vipLevel;
    }

    /// <summary>
    /// Each step subtracts the next level's cost, starting at level 1, so level 0's cost is not
    /// consumed. With costs 100 and 300, 250 diamonds pass level 1 and stop at 150, giving level 1.
    /// </summary>
    void GetLevelByDiamon(int diamon, int index = 1)
    {
        if (vipLevel < maxiVIPLevel)
        {
            if (diamon >= Data.main.vipLevelInfo[index].levelNeedDiamons)
            {
                vipLevel++;
                GetLevelByDiamon(diamon - Data.main.vipLevelInfo[index].levelNeedDiamons, index + 1);
            }
        }
    }

    /// <summary>
    /// Adds the costs of levels 0 through level inclusive.
    /// </summary>
    int GetLevelAllNeedDiamonds(int level)
    {
        int returnValue = 0;

        for (int i = 0; i <= level; i++)
        {
            returnValue += Data.main.vipLevelInfo[i].levelNeedDiamons;
        }

        return returnValue;
    }

    public VIPLevelInfo GetCurrentVIPInfo()
    {
        // Reads the level saved by RefreshInfo, not one freshly computed.
        return Data.main.vipLevelInfo[GameSave.main.VIPLevel];
    }

    void DisplayTip()
    {
        // The second stage of the level 3 reward is claimed without showing the tip.
        if(drawLevelReward.Equals(3) && GameSave.main.VIPHadReward[3].Equals(2))
        {
            GetReward();
            return;
        }

        #region only tips
        string tipsTemplete = Localization.Get("GETVIP");
        // The localized template carries "%1" where the level number goes.
        this.unlockVIPNbLabel.text = tipsTemplete.Replace("%1", drawLevelReward.ToString());
        this.getCoinLabel.text = Data.main.vipLevelInfo[drawLevelReward].givingCoin.ToString();

        this.rareObj.SetActive(false);
        this.legendObj.SetActive(false);

        // The icons preview the chests: level 1 rare, level 2 legendary, level 3 both.
        if (drawLevelReward == 1)
        {
            this.rareObj.SetActive(true);
        }
        else if (drawLevelReward == 2)
        {
            legendObj.SetActive(true);
        }
        else if (drawLevelReward == 3)
        {
            rareObj.SetActive(true);
            legendObj.SetActive(true);
        }

        tipObj.SetActive(true);
        #endregion
    }

    public void GetReward()
    {
        tipObj.SetActive(false);

        // Each branch moves the level's state forward before drawing its chest. Level 3 goes from
        // 1 to 2 with coins and a rare draw, then from 2 to 3 with a legendary draw and no coins.
        if (drawLevelReward == 1)
        {
            GetCoin();
            GameSave.main.VIPHadReward[1] = 2;
            Singleton<ChestManager>.main.Draw(CHEST_TYPES.RARE_X5);
        }
        else if (drawLevelReward == 2)
        {
            GetCoin();
            GameSave.main.VIPHadReward[2] = 2;
            Singleton<ChestManager>.main.Draw(CHEST_TYPES.LEGEND_X5);
        }
        else if (drawLevelReward == 3)
        {
            if (GameSave.main.VIPHadReward[3].Equals(1))
            {
                GetCoin();
                GameSave.main.VIPHadReward[3] = 2;
                Singleton<ChestManager>.main.Draw(CHEST_TYPES.RARE_X5);
            }
            else if (GameSave.main.VIPHadReward[3].Equals(2))
            {
                GameSave.main.VIPHadReward[3] = 3;
                Singleton<ChestManager>.main.Draw(CHEST_TYPES.LEGEND_X5);
            }
        }

        CloseVIP();
    }

    private void GetCoin()
    {
        // Coins come from the entry of the level being claimed, and the gold label refresh also
        // saves.
        GameSave.main.gold += Data.main.vipLevelInfo[drawLevelReward].givingCoin;
        Singleton<MainScene>.main.RefreshCoin();
    }

    public void OpenVIP()
    {
        popUPPanel.SetActive(true);
        vipPanel.SetActive(true);
        OnDisplay();
    }

    public void CloseVIP()
    {
        // The animation is stopped before the panel is hidden.
        barTween.Interrupt(false);
        popUPPanel.SetActive(false);
        vipPanel.SetActive(false);
    }
}
