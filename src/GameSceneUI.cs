/*
 * Runs the in-game HUD. It holds the running score and coin totals that GameResult reads at the
 * end. It handles pausing through the settings panel, saving and restoring the time scale.
 * GameOver and the revive methods form the death flow: a revive costs diamonds and gets dearer
 * with each use, and cancelling ends the game through GameManager. It also shows wave numbers,
 * spawns pooled round-number and item-tip objects, and pauses the game when the app loses focus.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameSceneUI : Singleton<GameSceneUI>
{

    public GameObject settingPanel; //设置面板
    public Text scoreLabel; //得分文本
    public Text coinLabel;  //金币文本
    public Image[] levelProgressBar;    //关卡进度条
    public GameObject roundTipBoss; //回合提示BOSS
    public GameObject revivePanel;  //复活提示面板
    public Image[] roundTipIMGNumbers;  //回合提示数字(图片)
    public Sprite[] roundTipNumberSprites; //回合提示数字(spriteList)
    public Sprite[] scoreNumberSprites; //得分数字(spriteList)
    /// <summary>
    /// Only ResetSocre sets this back to zero. GameResult reads it through GetCurrentScore.
    /// </summary>
    private int score;  //临时分数
    private int coin; //临时金币
    public Transform targetInfoPanel;   //节点提示-面板
    public Transform bossInfoPanel; //BOSS提示-面板
    public Transform UI3DPanret;
    public Transform scoreIcon;
    public Transform coinPanel;
    public Image bloodIMG;
    public Text bloodText;
    public Text reviveTitleLabel;
    public Text reviveCancel;
    public Text reviveCostLabel;
    public GameObject boomMiniCamera;
    private Animation _coinAnimation;
    private AnimationState _coinAnimationState;
    private float _progress;
    
    [HideInInspector]
    public List<RoundNumber> roundNumbers = new List<RoundNumber>();
    public Transform[] roundNumberPanel;

    public Transform itemTipPanel;
    public bool isPauseState;
    /// <summary>
    /// Stays -1 until the first pause. Closing the settings panel restores whatever time scale was
    /// saved here.
    /// </summary>
    private float _beforePauseTimeScale = -1;

    /// <summary>
    /// Revives used in the current run. It raises each later revive's cost and resets to zero on
    /// cancel.
    /// </summary>
    private int reviveTimes;

    private int _reviveCostDiamonsBase = 10;
    private int _reviveCostDiamons = 10;
    void Awake()
    {
        _coinAnimation = coinPanel.GetComponent<Animation>();
        reviveTitleLabel.text = Localization.Get("DOYOUWANTTOREVIVE");
        reviveCancel.text = Localization.Get("CANCEL");
    }

    //设置
    public void Setting()
    {
        // The same call opens and closes the panel. The time scale is saved before it is set to 0,
        // so resuming restores, for example, 1.5 rather than 1.
        var active = !settingPanel.activeSelf;
        isPauseState = active;
        if (active)
        {
            _beforePauseTimeScale = Time.timeScale;
        }

        settingPanel.SetActive(active);
        Singleton<GameManager>.main.SetTimeScale(active ? 0 : _beforePauseTimeScale);



        // Controls are toggled only once the quest has started or during the guide.
        if (Singleton<GameManager>.main.GetQuestStart() || GameGrobal.isGuide)
        {
            Singleton<GameSetting>.main.SetControlEnable(!active);
        }

        // BGM fades to 30% over half a second while paused and back to full on resume.
        Singleton<SoundManager>.main.SoundVolumeLerp(AudioSourceVolumeChangeType.BGM, Singleton<SoundManager>.main.bgmAudioSource, active ? 0.3f : 1f, 0.5f);

        Singleton<SoundManager>.main.loopAudioSource.ForEach(audioSource =>
        {
            audioSource.Pause(active);
        });

        Singleton<GameManager>.main.ballInformation.ballEffect.InvincibleDurationPause();
    }

    //设置面板状态
    public bool SettingPanelActive()
    {
        return settingPanel.activeSelf;
    }

    //重置分数
    public void ResetSocre()
    {
        score = 0;
        scoreLabel.text = score.ToString();
    }

    public void ResetCoin()
    {
        coin = 0;
        coinLabel.text = coin.ToString();
    }


    //设置视图上的coin
    //value => 要添加的金币数量
    public void SetCurrentCoin(int value)
    {
        // Restarts the coin animation on every gain, even when value is zero.
        CoinEffect();
        coin += value;
        coinLabel.text = coin.ToString();
    }

    //设置视图上的score
    //value => 要添加的分数
    public void SetCurrentScore(int value)
    {
        score += value;
        scoreLabel.text = score.ToString();
    }

    //获取当前面板上的分数（未计入数据库）
    public int GetCurrentScore()
    {
        return score;
    }

    //确认复活
    public void ReviveConfirm()
    {
        if (Singleton<GameSave>.main.isOnline)
        {
            Singleton<SoundManager>.main.SoundVolumeLerp(AudioSourceVolumeChangeType.BGM, Singleton<SoundManager>.main.bgmAudioSource, 1f, 0.5f);
            Singleton<GameSetting>.main.SetControlEnable(true);
            // Deducts the cost that GameOver last computed and shown on the panel, then saves.
            Singleton<GameSave>.main.diamonds -= _reviveCostDiamons;
            Singleton<UserManager>.main.SaveData();

            Singleton<BallSkillManager>.main.Pause(false);
            Singleton<GameManager>.main.Pause(false);
            if (!Singleton<GameManager>.main.IsQuestComplete())
            {
                // The game timer resumes only if the quest isn't already complete.
                Singleton<GameManager>.main.SetTimerEnabld(true);
            }
            Singleton<ReviveCountDown>.main.Choose();
            revivePanel.SetActive(false);
            Singleton<GameManager>.main.ballInformation.Revive();

            // Counting the revive makes the next death's cost higher.
            reviveTimes++;

            Singleton<QuestsManager>.main.UpdateQuest(6, 1);
        }
    }

    //取消复活
    public void ReviveCancel()
    {
        Singleton<SoundManager>.main.SetBGMPause(true);
        // Resets the revive count, so a new game starts at the base cost.
        reviveTimes = 0;
        revivePanel.SetActive(false);
        Singleton<GameManager>.main.GameOver();
    }

    //游戏结束时
    //forceOver 强制Over
    public void GameOver(bool forceOver = false)
    {
        // Everything pauses first, so a revive (through ReviveConfirm) or a game over starts from
        // a stopped game.
        Singleton<GameManager>.main.Pause(true);
        Singleton<BallSkillManager>.main.Pause(true);
        Singleton<GameManager>.main.SetTimerEnabld(false);
        Singleton<GameSetting>.main.SetControlEnable(false);
        Singleton<SoundManager>.main.SoundVolumeLerp(AudioSourceVolumeChangeType.BGM, Singleton<SoundManager>.main.bgmAudioSource, 0.3f, 0.5f);

        if (forceOver)
        {
            Debug.Log("Force Over");
            ReviveCancel();
            return;
        }


        //在线状态
        if (Singleton<GameSave>.main.isOnline)
        {
            // Cost is floor((revives so far + 1) × 10 × VIP discount). With a 0.8 discount, the
            // first revive costs 8 and the second costs floor(16) = 16.
            _reviveCostDiamons = Mathf.FloorToInt((reviveTimes + 1) * _reviveCostDiamonsBase * Singleton<Data>.main.vipLevelInfo[Singleton<GameSave>.main.VIPLevel].reviveDiscount);
            //检查钻石数量
            if (Singleton<GameSave>.main.diamonds >= _reviveCostDiamons)
            {
                reviveCostLabel.text = _reviveCostDiamons.ToString();
                //检查游戏时间
                if (Singleton<GameManager>.main.GameRemineTime() > 0)
                {
                    revivePanel.SetActive(true);
                    Singleton<ReviveCountDown>.main.PlayCountDown();
                }
                else
                {
                    Debug.Log("Time Over");
                    ReviveCancel();
                }
                Singleton<UserManager>.main.SaveData();
            }
            else
            {
                Debug.Log("Diamons Not Enough");
                ReviveCancel();
            }
        }
        else //离线状态
        {
            Debug.Log("Off line");
            ReviveCancel();
        }
    }


    //显示回合波数 nb-> 0~99
    public void SetWaveTipNumber(int nb)
    {
        //先关闭数字精灵
        for (int i = 0; i < 3; i++)
        {
            // Slot 0 shows one-digit numbers, and slots 1 and 2 show tens and units.
            roundTipIMGNumbers[i].gameObject.SetActive(false);
        }

        if (nb < 10)
        {
            //1位
            //仅开启第一个位置  赋值第一个位置
            roundTipIMGNumbers[0].gameObject.SetActive(true);
            roundTipIMGNumbers[0].sprite = roundTipNumberSprites[nb];
        }
        else
        {
            //2位
            //仅开启位置一和位置二
            roundTipIMGNumbers[1].gameObject.SetActive(true);
            roundTipIMGNumbers[2].gameObject.SetActive(true);
            //赋值1位置 赋值2位置
            roundTipIMGNumbers[1].sprite = roundTipNumberSprites[nb / 10];
            // nb - (nb / 10) * 10 gives the units digit, so 47 shows 4 and 7.
            roundTipIMGNumbers[2].sprite = roundTipNumberSprites[nb - (nb / 10) * 10];
        }
    }


    //添加金币动画效果
    public void CoinEffect()
    {
        // Stopping the coroutine by the same string first means rapid gains restart the animation
        // instead of stacking runs.
        StopCoroutine("PlayCoinPlusAnimation");
        StartCoroutine("PlayCoinPlusAnimation");
    } 
    
    private IEnumerator PlayCoinPlusAnimation()
    {
        _coinAnimation.Play("Coin Plus");
        _coinAnimationState = _coinAnimation["Coin Plus"];
        _progress = 0;
        
        // _progress gains real frame time until it reaches 1 and is divided by the clip length, so
        // only the clip's first second is sampled. A 2-second clip stops halfway.
        while (_progress < 1.0f)
        {
            _progress += Time.deltaTime;
            _coinAnimationState.normalizedTime = _progress / _coinAnimationState.length;
            _coinAnimation.Sample();
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// 下一回合提示
    /// </summary>
    public void NextRound()
    {
        // Numbers already shown start moving on before the new round's digits are added.
        roundNumbers.ForEach(item => item.StartMove());

        int round = Singleton<GameManager>.main.currentGameRound;

        if (round < 10)
        {
            // One-digit rounds use panel 0, and two-digit rounds use panels 1 and 2. Rounds of 100
            // or more add nothing.
            CreateRoundNumber(0, round.ToString());
        }
        else if (round < 100)
        {
            //两位数
            var curRoundStr = round.ToString();
            for (int i = 0; i < curRoundStr.Length; i++)
            {
                CreateRoundNumber(i + 1, curRoundStr[i].ToString());
            }
        }
    }

    private void CreateRoundNumber(int panelIndex, string roundStr)
    {
        var tempItem =
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.UIEffectPool)
                .Spawn("RoundNumber", roundNumberPanel[panelIndex]);
        tempItem.localPosition = Vector3.zero;
        tempItem.localScale = Vector3.one * 0.5f;
        var roundNumber = tempItem.GetComponent<RoundNumber>();
        roundNumber.Init(roundStr);
        roundNumber.StartMove();
        roundNumbers.Add(roundNumber);
    }

    public void NetTip(GetItemTipType type)
    {
        var itemTipTransform =
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.UIEffectPool)
                .Spawn("Game Item Tip " + type.ToString(), itemTipPanel);

        itemTipTransform.localScale = Vector3.one * 3f;
        // The tip appears at the ball's current world position.
        itemTipTransform.position = Singleton<GameManager>.main.ballInformation.GetPosition();

        var itemTip = itemTipTransform.GetComponent<GameGetItemTip>();
        itemTip.NewTip(type);
    }


    private void OnApplicationFocus(bool isFocus)
    {
        // Before the start show ends, or during the guide, losing focus only freezes time, and
        // regaining it sets the time scale to 1. After that, a dead ball pauses the revive
        // countdown if its panel is open. Non-boss waves, and boss waves whose quest has started,
        // open the settings pause. A boss wave before its quest starts pauses through settings
        // only while the boss-name UI isn't closed. Otherwise it just freezes time.
        if (Singleton<GameManager>.main.startShowOver && !GameGrobal.isGuide)
        {
            if (Singleton<BallState>.main.ContainState(BallStateType.Died))
            {
                if (revivePanel.activeSelf)
                {
                    Singleton<ReviveCountDown>.main.Pause(!isFocus);
                }
            }
            else if (!Singleton<GameManager>.main.IsBossWave())
            {
                if (!isFocus && !isPauseState)
                {
                    Setting(); 
                }
            }
            else if (!Singleton<GameManager>.main.GetQuestStart())
            {
                if (!Singleton<GameManager>.main.bossShowNameUIClose)
                {
                    if (!isFocus && !isPauseState)
                    {
                        Setting();
                    }
                }
                else
                {
                    // Regaining focus sets the time scale to 1, not to the value saved by Setting.
                    Singleton<GameManager>.main.SetTimeScale(isFocus ? 1 : 0);

                }
            }
            else
            {
                if (!isFocus && !isPauseState)
                {
                    Setting();
                }
            }
        }
        else
        {
            Singleton<GameManager>.main.SetTimeScale(isFocus ? 1 : 0);            
 
        }
    }
}
