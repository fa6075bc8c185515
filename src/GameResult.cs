/*
 * Drives the end-of-game result screen. Start records the gold held when the game begins. Display
 * then fills the labels from the HUD score, the round and time, and the gold gained, and it
 * updates the high score, kill counts and head-icon unlocks. When online and the score-chest flow
 * applies, the first button click swaps to the chest panel and animates progress. When that
 * animation completes, ScoreChestCompelte draws a chest whenever the saved progress covers a full
 * chest. scoreTweenComplete blocks leaving and drawing while the bar moves, and isDrawState blocks
 * a second draw until DrawOver runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameResult : Singleton<GameResult>
{


    public GameObject container;//主容器
    public RectTransform scoreParent;//得分容器
    public GameObject resultInfoPanel;//成绩信息面板
    public GameObject scoreChestPanel;//得分宝箱面板
    public RectTransform buttonCorfirm;

    public UnityEngine.UI.Text highScoreLabel;//结算界面中 => 最高分
    public UnityEngine.UI.Text timeLabel;//结算界面中 => 本次战斗
    public UnityEngine.UI.Text roundLabel;//结算页面中 =>存活波数
    public UnityEngine.UI.Text coinLabel;//结算页面中 =>获得金币
    public UnityEngine.UI.Text buttonLabel;
    public UnityEngine.UI.Text buttonLabel2;

    public Image scoreChestProgressIMG;
    public UnityEngine.UI.Text scoreChestProgressLabel;

    public Text maxiScoreLabel;
    public Text battleTimeLabel;
    public Text waveLabel;

    public Sprite[] numbers;//数字
    /// <summary>
    /// SetSpeedBased turns this into a rate of fill per second, so a bar moving from 0 to 1 takes 2
    /// seconds.
    /// </summary>
    private float fillAmountSpeed = 0.5f;
    public ButtonClickAndScale corfirmButton;
    public ButtonClickAndScale restartButton;
    public AnimationCurve scaleCurve;

    public GameObject shareGo;

    /// <summary>
    /// Pixel step between digit images, also used to centre the row of digits.
    /// </summary>
    private int scoreWidth = 64;
    /// <summary>
    /// 游戏开始时持有的金币数量
    /// </summary>
    private int gameStartCoinNb;

    /// <summary>
    /// Saved in Start. Display moves the button to x = 0 while the restart button is hidden, and
    /// the chest tween's completion puts it back.
    /// </summary>
    private Vector2 buttonCorfirmOriginalPosition;

    private enum ButtonState
    {
        OK,//显示得分宝箱
        BackMenu,//返回菜单
    }
    /// <summary>
    /// OK means the next click opens the score-chest panel. BackMenu means a click returns to the
    /// menu once scoreTweenComplete is true.
    /// </summary>
    private ButtonState buttonState;

    private Tween scoreChestFillamountTween;


    /// <summary>
    /// False while the chest bar animates, which keeps ButtonClick from leaving and
    /// ScoreChestCompelte from drawing.
    /// </summary>
    private bool scoreTweenComplete;

    private string[] highScoreSound = {"get high score1", "get high score2", "get high score3", "get high score4", "get high score5"};

    /// <summary>
    /// Set when a chest draw starts and cleared only by DrawOver, so repeated ScoreChestCompelte
    /// calls can't draw again in the meantime.
    /// </summary>
    private bool isDrawState;
    void Start()
    {
        // Gold snapshot at game start. Display shows the difference, so holding 500 at the start
        // and 620 at the end shows 120 earned.
        gameStartCoinNb = Singleton<GameSave>.main.gold;
        maxiScoreLabel.text = Localization.Get("MAXSCORE");
        battleTimeLabel.text = Localization.Get("BATTLETIME");
        waveLabel.text = Localization.Get("WAVENB");
        buttonLabel2.text = Localization.Get("RESTART");

        buttonCorfirmOriginalPosition = buttonCorfirm.anchoredPosition;
    }

    /// <summary>
    /// 显示游戏结算界面
    /// </summary>
    public void Display()
    {
        container.SetActive(true);//开启主容器
        resultInfoPanel.SetActive(true);//游戏结算面板
        scoreChestPanel.SetActive(false);//得分宝箱面板

        isDrawState = false;
        int score = Singleton<GameSceneUI>.main.GetCurrentScore();
        // The comparison is strict, so matching the old record plays no sound but still shows the
        // same high score.
        bool isHighScore = score > GetHighScore();
        if (isHighScore)
        {
            // The int overload of Random.Range excludes its maximum, so the index falls between 0
            // and Length - 1.
            Singleton<SoundManager>.main.PlaySound(highScoreSound[Random.Range(0, highScoreSound.Length)], 0.03f);
        }
        int realHighScore = isHighScore ? score : GetHighScore();
        SetScore(score);

        highScoreLabel.text = realHighScore.ToString();
        SetHighScore(realHighScore);
        roundLabel.text = Singleton<GameManager>.main.currentGameRound.ToString();
        coinLabel.text = (Singleton<GameSave>.main.gold - gameStartCoinNb).ToString();
        timeLabel.text = Singleton<GameManager>.main.GetGameTime();

        if (Singleton<GameSave>.main.isOnline == false)
        {
            // Offline runs keep their record in PlayerPrefs. The gold earned this game is added to
            // the stored total, and GetInt yields 0 when no total is stored yet.
            PlayerPrefs.SetInt("OfflineHighScore", realHighScore);
            PlayerPrefs.SetInt("OfflineGold", PlayerPrefs.GetInt("OfflineGold") +
                                              Singleton<GameSave>.main.gold - gameStartCoinNb);
        }

        Singleton<GameSave>.main.highScore = realHighScore;

        if (Singleton<GameSave>.main.isOnline)
        {
            // Adds this game's kills per animal index into the saved totals. animalsKillCount must
            // be at least as long as killCount.
            for (var i = 0; i < Singleton<GameManager>.main.killCount.Count; i++)
            {
                Singleton<GameSave>.main.animalsKillCount[i] += Singleton<GameManager>.main.killCount[i];
            }
        }

        for (int i = 0; i < Singleton<Data>.main.headIcon.Count; i++)
        {
            // A non-zero entry means the icon is already unlocked, so it is skipped.
            if (!Singleton<GameSave>.main.unlockHeadIcon[i].Equals(0))
            {
                continue;
            }

            var headIcon = Singleton<Data>.main.headIcon[i];
            if (headIcon.unlockMode != 2) continue;

            // For unlock mode 2, price holds "index;count". For example, "3;50" unlocks the icon
            // once animalsKillCount[3] reaches 50.
            var keys = headIcon.price.Split(';');
            if (Singleton<GameSave>.main.animalsKillCount[int.Parse(keys[0])] >= int.Parse(keys[1]))
            {
                Singleton<GameSave>.main.unlockHeadIcon[i] = 1;
            }
        }


        if (Singleton<GameSave>.main.isOnline)
        {
            // The chest flow starts if saved progress already covers a chest or the player got
            // past round 1. Otherwise the button goes straight to returning to the menu.
            if (Singleton<GameSave>.main.freeScoreChestWaveNb >= GameGrobal.scoreChestWaveNb || Singleton<GameManager>.main.currentGameRound > 1)
            {
                // Restart stays hidden and the confirm button sits centred until the chest tween
                // completes.
                restartButton.target.gameObject.SetActive(false);
                scoreTweenComplete = false;
                scoreChestProgressIMG.fillAmount = 0;
                buttonState = ButtonState.OK;
                buttonCorfirm.anchoredPosition = new Vector2(0, buttonCorfirmOriginalPosition.y);
                buttonLabel.text = Localization.Get("OK");
            }
            else
            {
                scoreTweenComplete = true;
                buttonState = ButtonState.BackMenu;
                buttonLabel.text = Localization.Get("RETURNMENU");
            }
        }
        else
        {
            scoreTweenComplete = true;
            buttonState = ButtonState.BackMenu;
            buttonLabel.text = Localization.Get("RETURNMENU");
        }

        // Unity writes the capture at the end of the frame, so the image includes the result panel
        // activated above.
        Application.CaptureScreenshot("Share.png");
        shareGo.SetActive(true);
    }


    //设置score到面板
    private void SetScore(int score)
    {
        // Despawns from the last child down, so indices stay valid while children leave
        // scoreParent.
        for (var i = scoreParent.transform.childCount - 1; i >= 0; i--)
        {
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.UIEffectPool).Despawn(scoreParent.transform.GetChild(i));
        }

        var scoreString = score.ToString();
        for (var i = 0; i < scoreString.Length; i++)
        {
            var scoreNumber = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.UIEffectPool).Spawn("ScoreNumber", scoreParent.transform);
            scoreNumber.localScale = Vector3.one;
            scoreNumber.localPosition = Vector3.zero;
            var scoreImage = scoreNumber.GetComponent<Image>();
            // Each character becomes a sprite index, so numbers must hold digit sprites 0 to 9 in
            // order.
            scoreImage.sprite = numbers[int.Parse(scoreString[i].ToString())];

            var scoreImageRT = scoreNumber.GetComponent<RectTransform>();
            scoreImageRT.anchoredPosition = new Vector2(i * scoreWidth, 0);
        }
        // Digits sit at 0, 64, 128 and so on, and the parent shifts left by half the span. Three
        // digits shift by -64, so they sit at -64, 0 and 64. With integer division, two digits
        // shift by -32.
        scoreParent.anchoredPosition = new Vector2(-((scoreString.Length - 1) * scoreWidth / 2), 0);
    }


    private int GetHighScore()
    {
        return Singleton<GameSave>.main.highScore;
    }

    private void SetHighScore(int value)
    {
        Singleton<GameSave>.main.highScore = value;
    }



    private void UpdateScoreChest()
    {
        // Progress as a fraction of one chest. For example, 7 of 10 waves fills the bar to 0.7.
        var targetPercentage = (float)Singleton<GameSave>.main.freeScoreChestWaveNb / GameGrobal.scoreChestWaveNb;

        scoreChestFillamountTween = scoreChestProgressIMG.DOFillAmount(targetPercentage, fillAmountSpeed).SetEase(Ease.Linear).SetSpeedBased();

        //更新文本 
        scoreChestFillamountTween.OnUpdate(() =>
        {
            // The label counts up with tween progress. At 50% with 7 saved waves, it shows
            // floor(3.5) = 3, so "3/10".
            scoreChestProgressLabel.text = Mathf.FloorToInt(scoreChestFillamountTween.ElapsedPercentage() * Singleton<GameSave>.main.freeScoreChestWaveNb) + "/" +  GameGrobal.scoreChestWaveNb;
        });

        //动画完成事件
        scoreChestFillamountTween.OnComplete(() =>
        {
            restartButton.target.gameObject.SetActive(true);
            buttonCorfirm.anchoredPosition = buttonCorfirmOriginalPosition;
            buttonLabel.text = Localization.Get("RETURNMENU");
            ButtonAnimation(corfirmButton, true);
            ButtonAnimation(restartButton, true);
            scoreTweenComplete = true;

            // Invoked by name after half a second, so the chest opens automatically once the
            // buttons have begun to grow back.
            Invoke("ScoreChestCompelte", 0.5f);// 自动开启宝箱
        });
    }

    /// <summary>
    /// Draws only when the bar has finished, at least one chest's worth of waves is saved, and no
    /// draw is in progress.
    /// </summary>
    public void ScoreChestCompelte()
    {

        if (!scoreTweenComplete)
        {
            return;
        }

        if (Singleton<GameSave>.main.freeScoreChestWaveNb < GameGrobal.scoreChestWaveNb)
        {
            return;
        }

        if (isDrawState)
        {
            return;
        }

        isDrawState = true;
        DrawScoreChest();
        // Deducts one chest's worth. For example, 23 waves with chests of 10 leaves 13, which
        // still covers a chest, so the label shows "13/10" and a later call after DrawOver draws
        // again.
        Singleton<GameSave>.main.freeScoreChestWaveNb -= GameGrobal.scoreChestWaveNb;   //扣除宝箱的分数
        if (Singleton<GameSave>.main.freeScoreChestWaveNb < GameGrobal.scoreChestWaveNb)
        {
            var targetPercentage = (float)Singleton<GameSave>.main.freeScoreChestWaveNb / GameGrobal.scoreChestWaveNb;

            scoreChestFillamountTween =
                scoreChestProgressIMG.DOFillAmount(targetPercentage, fillAmountSpeed).SetEase(Ease.Linear)
                    .SetSpeedBased();

            var displayNb = 0;
            // With 10 per chest and 3 left after the deduction, remain is 7. The label then counts
            // down from 10 to floor(10 - 7) = 3 as the bar shrinks to 0.3.
            var remain = GameGrobal.scoreChestWaveNb - Singleton<GameSave>.main.freeScoreChestWaveNb;
            //更新文本 
            scoreChestFillamountTween.OnUpdate(() =>
            {
                displayNb = Mathf.FloorToInt(GameGrobal.scoreChestWaveNb -
                                             scoreChestFillamountTween.ElapsedPercentage()*remain);
                scoreChestProgressLabel.text = displayNb + "/" + GameGrobal.scoreChestWaveNb;
            });
        }
        else
        {
            scoreChestProgressLabel.text = Singleton<GameSave>.main.freeScoreChestWaveNb + "/" + GameGrobal.scoreChestWaveNb;
        }


    }

    public void DrawOver()
    {
        // Clears the draw flag so that ScoreChestCompelte can draw another chest.
        isDrawState = false;
    }

    private void DrawScoreChest()
    {
        Singleton<QuestsManager>.main.UpdateQuest(4, 1);
        // The range is 0 to 99, and scoreChestPercentages act as rising cut-offs. With cut-offs
        // 50, 80 and 95, rolls 0-49 give free, 50-79 watermelon, 80-94 pacman, and 95-99 fall back
        // to free.
        int probability = Random.Range(0, 100);

        if (probability < GameGrobal.scoreChestPercentages[0])
        {
            //获取免费宝箱
            Singleton<ChestManager>.main.Draw(CHEST_TYPES.FREE_CHEST);
        }
        else if (probability < GameGrobal.scoreChestPercentages[1])
        {
            //获取西瓜宝箱
            Singleton<ChestManager>.main.Draw(CHEST_TYPES.WATERMELON_CHEST);
        }
        else if (probability < GameGrobal.scoreChestPercentages[2])
        {
            //获取吃豆人宝箱
            Singleton<ChestManager>.main.Draw(CHEST_TYPES.PACMAN_CHEST);
        }
        else
        {
            //默认
            Singleton<ChestManager>.main.Draw(CHEST_TYPES.FREE_CHEST);
        }
    }


    public void ButtonClick()
    {
        //检查连接
        if (Singleton<GameSave>.main.isOnline)
        {
            switch (buttonState)
            {
                case ButtonState.OK:
                    buttonState = ButtonState.BackMenu;
                    // Both buttons shrink to zero here and grow back through ButtonAnimation when
                    // the chest tween completes.
                    corfirmButton.target.localScale = Vector3.zero;
                    restartButton.target.localScale = Vector3.zero;
                    resultInfoPanel.SetActive(false);
                    scoreChestPanel.SetActive(true);
                    UpdateScoreChest();
                    break;
                case ButtonState.BackMenu:
                    if (scoreTweenComplete)
                    {
                        Singleton<GameSetting>.main.BackMenu();
                    }
                    break;
            }
        }
        else
        {
            // Offline, any click loads the Login scene, whatever buttonState holds.
            SceneManager.LoadScene("Login");
        }
    }


    private void ButtonAnimation(ButtonClickAndScale button, bool forward)
    {
        // The button stays unusable until its 0.3-second scale tween, shaped by scaleCurve,
        // finishes at 1 or 0.
        button.buttonUseable = false;
        var endValue = forward ? 1 : 0;
        var scaleTween = button.target.DOScale(endValue, 0.3f);
        scaleTween.SetEase(scaleCurve);
        scaleTween.OnComplete(() => button.buttonUseable = true);
    }


}
