using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayPath;

// The end-of-match jobs from the start against the server stand-in: game over and the revive, the result and its score
// chest, the share, the tutorial and offline play, through the game's own handlers as a player reaches them.
public class EndOfMatchTests
{
    // The ball loses all its blood, as from an animal's hit (a second after the last hit: a hit costs blood once a second).
    private static void BloodOut(PlayPath game)
    {
        for (int frame = 0; frame < 60 && !BallState.main.ContainState(BallStateType.Died); frame++)
        {
            game.Do("click BallInformation.SetBlood -1000");
        }
        Assert.True(BallState.main.ContainState(BallStateType.Died));
    }

    // A new account takes the login's guide offer: "Guide" at its first text.
    private static PlayPath ToGuide()
    {
        PlayPath game = new PlayPath();
        Assert.True(game.Register(PlayPath.NewName(), "secret1"));
        Assert.True(game.User._guide.activeSelf);
        game.Do("click UserManager.Guide true");
        Assert.True(RunUntil(() => game.Scene == "Guide" && GameManager.main != null && GameManager.main._guideIndex == -1, 20f));
        return game;
    }

    // The ball rolled over each coin of the guide's stage as it comes out.
    private static void RollOverCoins(PlayPath game)
    {
        foreach (GameItemPoint point in GameManager.main.itemPointList)
        {
            Assert.True(RunUntil(() => point.obj != null && point.obj.activeSelf, 1f));
            GameManager.main.ballInformation.transform.position = point.obj.transform.position;
            game.Frames(2);
        }
    }

    private static bool ResultShown => GameResult.main.container.activeSelf;

    // Job 1: the revive costs 10 diamonds times the revives so far, less the VIP discount; without enough, the result.
    [Fact]
    public void BloodOutOffersTheReviveThatPaysDiamondsWithTheVipDiscountAndGoesOnThenShortDiamondsEndIt()
    {
        using (PlayPath game = PlayPath.ToBattle())
        {
            GameSave.main.VIPLevel = 2; // a tenth off
            GameSave.main.diamonds = 20;
            BloodOut(game);
            Assert.True(GameSceneUI.main.revivePanel.activeSelf);
            Assert.Equal("9", GameSceneUI.main.reviveCostLabel.text);
            Assert.False(ResultShown);
            float stopped = GameManager.main.GameRemineTime();
            game.Do("wait 2");
            Assert.Equal(stopped, GameManager.main.GameRemineTime());

            int saves = game.Saves;
            Assert.Equal("", game.Do("click button:Revive Confirm"));
            Assert.Equal(11, GameSave.main.diamonds);
            Assert.False(GameSceneUI.main.revivePanel.activeSelf);
            Assert.Equal(100, GameManager.main.ballInformation.currentBlood);
            Assert.False(BallState.main.ContainState(BallStateType.Died));
            // The clock goes on and the paid diamonds are saved.
            game.Do("wait 3");
            Assert.True(GameManager.main.GameRemineTime() < stopped);
            Assert.True(game.Saves > saves);

            // The second revive would cost 18.
            BloodOut(game);
            Assert.False(GameSceneUI.main.revivePanel.activeSelf);
            Assert.True(ResultShown);
            Assert.Equal(11, GameSave.main.diamonds);
            Assert.Contains("Diamons Not Enough", game.Log);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void TheReviveCountDownReachingZeroGoesToTheResultUnpaid()
    {
        using (PlayPath game = PlayPath.ToBattle())
        {
            GameSave.main.diamonds = 20;
            BloodOut(game);
            Assert.True(GameSceneUI.main.revivePanel.activeSelf);
            game.Do("wait 8");
            Assert.False(ResultShown);
            game.Do("wait 3");
            Assert.False(GameSceneUI.main.revivePanel.activeSelf);
            Assert.True(ResultShown);
            Assert.Equal(20, GameSave.main.diamonds);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void ReviveCancelGoesToTheResult()
    {
        using (PlayPath game = PlayPath.ToBattle())
        {
            GameSave.main.diamonds = 20;
            BloodOut(game);
            Assert.Equal("", game.Do("click button:Revive Cancel"));
            Assert.False(GameSceneUI.main.revivePanel.activeSelf);
            Assert.True(ResultShown);
            Assert.True(BallState.main.ContainState(BallStateType.Died));
            Assert.Equal(20, GameSave.main.diamonds);

            // The result's restart plays the match again.
            GameManager ended = GameManager.main;
            Assert.Equal("", game.Do("click button:Restart"));
            Assert.True(RunUntil(() => GameManager.main != ended && GameManager.main.ballInformation != null, 10f));
            Assert.Equal("Demo 2", game.Scene);
            Assert.False(ResultShown);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // With the wave's time out there is nothing to revive for: the result comes at once.
    [Fact]
    public void TimeOutGoesToTheResultWithoutTheRevive()
    {
        using (PlayPath game = PlayPath.ToBattle())
        {
            GameSave.main.diamonds = 20;
            BallState.main.AddState(BallStateType.CantBeenAttack); // the animals cannot end it first
            Assert.True(RunUntil(() => ResultShown, 70f));
            Assert.Equal(0f, GameManager.main.GameRemineTime());
            Assert.Contains("Time Over", game.Log);
            Assert.False(GameSceneUI.main.revivePanel.activeSelf);
            Assert.Equal(20, GameSave.main.diamonds);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // Job 2: the result's figures, the kills and the head icon they unlock, a full score chest drawn, the save, "Main".
    [Fact]
    public void TheResultShowsTheMatchUnlocksAHeadIconDrawsAFullScoreChestAndSavesBackInMain()
    {
        using (PlayPath game = PlayPath.ToBattle())
        {
            GameSave.main.freeScoreChestWaveNb = GameGrobal.scoreChestWaveNb;
            GameObject animal = GameData.main.enemyList.First();
            int kind = int.Parse(animal.GetComponent<EnemyInformation>().enemyInfo.id);
            int icon = Data.main.headIcon.FindIndex(h => h.unlockMode == 2 && h.price.StartsWith(kind + ";"));
            int needed = int.Parse(Data.main.headIcon[icon].price.Split(';')[1]);
            GameSave.main.animalsKillCount[kind] = needed - 1;
            ((NormalEnemyBlood)animal.GetComponent<EnemyInformation>().BloodScript()).SetBlood(-1000, NormalEnemyDiedType.Normal, 1);
            game.Do("wait 2");
            int score = GameSceneUI.main.GetCurrentScore();
            Assert.True(score > 0);
            BloodOut(game);

            GameResult result = GameResult.main;
            Assert.True(ResultShown);
            Assert.Equal(score.ToString().Length, result.scoreParent.childCount);
            Assert.Equal(score.ToString(), result.highScoreLabel.text);
            Assert.Equal(score, GameSave.main.highScore);
            Assert.Matches(@"^00'0\d$", result.timeLabel.text);
            Assert.Equal("1", result.roundLabel.text);
            Assert.Equal(needed, GameSave.main.animalsKillCount[kind]);
            Assert.Equal(1, GameSave.main.unlockHeadIcon[icon]);
            Assert.Equal(Localization.Get("OK"), result.buttonLabel.text);

            // OK turns to the score chest: its bar fills, then the chest opens by itself.
            Assert.Equal("", game.Do("click button:Result OK"));
            Assert.True(result.scoreChestPanel.activeSelf);
            Assert.True(RunUntil(() => ChestManager.main.drawingState == CHEST_DRAW_STATE.READY_TO_CLOSE, 60f));
            Assert.Equal(0, GameSave.main.freeScoreChestWaveNb);
            Assert.Equal(Localization.Get("RETURNMENU"), result.buttonLabel.text);
            Assert.Equal("", game.Do("click button:Chest Close"));

            int saves = game.Saves;
            Assert.Equal("", game.Do("click button:Result OK"));
            Assert.True(RunUntil(() => game.Scene == "Main" && MainScene.main != null && game.Saves > saves, 10f));
            ActionResult loaded = null;
            Net.Instance.Send(1022, r => loaded = r, null, true);
            Assert.True(RunUntil(() => loaded != null, 5f));
            Assert.Equal(score, loaded.Get<int>("HighScore"));
            Assert.Equal(GameSave.main.gold, loaded.Get<int>("Gold"));
            Assert.Equal(needed, int.Parse(loaded.Get<string>("AnimalsKillCount").Split(',')[kind]));
            Assert.Equal("1", loaded.Get<string>("UnlockHeadIcon").Split(',')[icon]);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // Below a full score chest, after the first wave, there is no chest to show: the button goes back at once.
    [Fact]
    public void WithTheScoreChestShortTheResultButtonGoesStraightBackToMain()
    {
        using (PlayPath game = PlayPath.ToBattle())
        {
            BloodOut(game);
            Assert.Equal(Localization.Get("RETURNMENU"), GameResult.main.buttonLabel.text);
            Assert.Equal("", game.Do("click button:Result OK"));
            Assert.True(RunUntil(() => game.Scene == "Main" && MainScene.main != null, 5f));
            Assert.Equal(CHEST_DRAW_STATE.IDLE, ChestManager.main.drawingState);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // Job 3: the result's screenshot is what Share sends; the ShareSDK stand-in answers the game's handler.
    [Fact]
    public void ShareSendsTheResultsScreenshotAndTheHandlerGetsTheAnswer()
    {
        using (PlayPath game = PlayPath.ToBattle())
        {
            string shot = Path.Combine(Application.persistentDataPath, "Share.png");
            File.Delete(shot);
            BloodOut(game);
            Assert.True(GameResult.main.shareGo.activeSelf);
            Assert.True(File.Exists(shot));

            cn.sharesdk.unity3d.ShareSDK sdk = GameManager.main.ssdk;
            cn.sharesdk.unity3d.EventHandler handler = sdk.shareHandler;
            Assert.Equal("ShareResultHandler", handler.Method.Name);
            cn.sharesdk.unity3d.ResponseState? state = null;
            System.Collections.Hashtable shared = null;
            sdk.shareHandler = (id, s, platform, data) => { state = s; shared = data; handler(id, s, platform, data); };
            Assert.Equal("", game.Do("click button:Share WeChat"));
            Assert.Equal(cn.sharesdk.unity3d.ResponseState.Success, state);
            Assert.Equal(Application.persistentDataPath + "/Share.png", shared["imagePath"]);
            Assert.Equal((int)cn.sharesdk.unity3d.ContentType.Image, shared["type"]);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // Job 4: the login's guide offer plays "Guide" through its steps; its end pays the 50 diamonds in "Main".
    [Fact]
    public void TheGuideStepsThroughItsTextsAndItsEndPaysTheRewardInMain()
    {
        using (PlayPath game = ToGuide())
        {
            Assert.True(GameGrobal.guideReward);
            GameManager gm = GameManager.main;
            Assert.False(gm._exitButton.interactable);
            Action<string> shows = key => Assert.Equal(Localization.Get(key), gm._guideText.text);
            Action tap = () => game.Do("click GameManager.NextGuide");
            shows("GUIDE2");
            Assert.Equal(0f, Time.timeScale);
            tap(); shows("GUIDE3");
            tap(); shows("GUIDE4");
            tap(); shows("GUIDE15");
            tap();
            Assert.Equal(1f, Time.timeScale);
            // Each coin picked up steps on (SceneTreasure); a second after the last, the wave's targets are shown.
            RollOverCoins(game);
            Assert.Equal(19, gm._guideIndex);
            game.Do("wait 1.5");
            shows("GUIDE5");
            Assert.Equal(0f, Time.timeScale);
            tap(); tap(); shows("GUIDE6");
            tap(); shows("GUIDE16");
            RollOverCoins(game);
            Assert.Equal(39, gm._guideIndex);
            game.Do("wait 2.5");
            shows("GUIDE7");
            Assert.True(GameData.main.enemyList.Count > 0);
            tap(); shows("GUIDE8");
            tap(); shows("GUIDE9"); // an animal's touch steps on (NormalEnemyBody)
            tap();
            game.Do("wait 5.5");
            shows("GUIDE11");
            tap();
            Assert.True(BallState.main.ContainState(BallStateType.Invincible));
            game.Do("wait 4");
            shows("GUIDE12");
            tap();
            game.Do("wait 5.5");
            shows("GUIDE13");
            tap(); shows("GUIDE14");
            tap();
            Assert.False(GameGrobal.isGuide);

            Assert.True(RunUntil(() => game.Scene == "Main" && MainScene.main != null, 20f));
            game.Frames(2);
            Assert.Equal(50, GameSave.main.diamonds);
            Assert.True(game.User._guideEnd.activeSelf);
            Assert.False(GameGrobal.guideReward);
            Assert.Equal(1, GameSave.main.animalsKillCount[1]);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // Not touched fifteen seconds after the animals came, the guide skips the touch and goes on to the skill; the ball can
    // then die there, as in any match.
    [Fact]
    public void TheGuideSkipsTheTouchWhenNoAnimalTouchesTheBallAndTheBallsDeathEndsInTheResult()
    {
        using (PlayPath game = ToGuide())
        {
            GameManager gm = GameManager.main;
            while (gm._guideIndex < 19) game.Do("click GameManager.NextGuide");
            game.Do("wait 1.5");
            while (gm._guideIndex < 39) game.Do("click GameManager.NextGuide");
            game.Do("wait 2.5");
            game.Do("click GameManager.NextGuide");
            Assert.Equal(41, gm._guideIndex);
            gm.ballInformation.transform.position = new Vector3(0f, 1f, -80f); // rolled far from the animals
            game.Do("wait 15.5");
            Assert.Equal(43, gm._guideIndex);
            game.Do("wait 5");
            Assert.Equal(Localization.Get("GUIDE11"), gm._guideText.text);

            // After the skill, the ball's death in this first guide (entered from the login) prices the revive, then the result.
            game.Do("click GameManager.NextGuide");
            game.Do("wait 4");
            game.Do("click GameManager.NextGuide");
            BloodOut(game);
            Assert.True(ResultShown);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // The settings' tutorial entry plays the guide again, with the way out (Exit, back to the menu) open and no reward at its end.
    [Fact]
    public void TheSettingsTutorialEntryPlaysTheGuideAgainWithoutTheReward()
    {
        using (PlayPath game = new PlayPath())
        {
            Assert.True(game.GoToMain());
            game.Do("click OptionsManager.Select -1");
            Assert.Equal(Localization.Get("TUTORIAL1"), UnityEngine.Object.FindObjectOfType<Tutorial>().text.text);
            Assert.Equal("", game.Do("click button:Tutorial Button"));
            Assert.True(RunUntil(() => game.Scene == "Guide" && GameManager.main != null && GameManager.main._guideIndex == -1, 20f));
            Assert.True(GameGrobal.isGuide);
            Assert.False(GameGrobal.guideReward);
            Assert.True(GameManager.main._exitButton.interactable);
            Assert.Equal(Localization.Get("GUIDE2"), GameManager.main._guideText.text);
            Assert.Equal("", game.Do("click button:Exit"));
            Assert.True(RunUntil(() => game.Scene == "Main" && MainScene.main != null, 10f));
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // Job 5: ten seconds without the server, the popup; offline play builds its profile from PlayerPrefs into "Demo 2".
    [Fact]
    public void TenSecondsWithoutTheServerShowThePopupAndOfflinePlayStartsFromPlayerPrefs()
    {
        using (PlayPath game = new PlayPath())
        {
            Assert.True(game.GoToMain());
            PlayerPrefs.SetString("SkillsLevel", "2,1,0,1,0,0");
            PlayerPrefs.SetInt("BallSkinEquipped", 2);
            PlayerPrefs.SetInt("AnimalSkinEquipped", 1);
            PlayerPrefs.SetInt("UserIcon", 3);
            game.Server.Stop();
            game.Do("click UserManager.SaveData");
            Assert.True(RunUntil(() => !CheckNetwork.main.isNetwork, 5f));
            float lost = Time.time;
            Assert.True(RunUntil(() => CheckNetwork.main.popup.activeSelf, 15f));
            Assert.InRange(Time.time - lost, 10f, 10.2f);
            Assert.False(GameSave.main.isOnline);
            Assert.Equal(Localization.Get("NONETWORK"), CheckNetwork.main.tipText.text);
            Assert.Equal(Localization.Get("OFFLINE"), CheckNetwork.main.buttonText2.text);

            Assert.Equal("", game.Do("click button:OfflineButton"));
            Assert.False(CheckNetwork.main.popup.activeSelf);
            Assert.Null(Singleton<UserManager>.instance);
            Assert.Equal(new[] { 2, 1, 1, 1, 0, 0 }, GameSave.main.skillsLevel); // skill 2 needs no shards: level 1
            Assert.Equal(1, GameSave.main.animalSkinEquipped);
            Assert.Equal(3, GameSave.main.userIcon);
            Assert.True(RunUntil(() => game.Scene == "Demo 2" && GameManager.main != null && GameManager.main.ballInformation != null, 10f));
            Assert.Equal("Ball_" + (BALL_SKINS)2 + "(Clone)", GameManager.main.ballInformation.name);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // In a match the popup stops time; continuing offline lets it run again, and the match ends offline.
    [Fact]
    public void WithoutTheServerInAMatchTimeStopsThenContinuingOfflineResumesIt()
    {
        using (PlayPath game = PlayPath.ToBattle())
        {
            game.Server.Stop();
            game.Do("click UserManager.SaveData");
            Assert.True(RunUntil(() => CheckNetwork.main.popup.activeSelf, 20f));
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(Localization.Get("OFFLINECONTINUE"), CheckNetwork.main.buttonText2.text);
            float remain = GameManager.main.GameRemineTime();
            game.Do("wait 3");
            Assert.Equal(remain, GameManager.main.GameRemineTime());

            game.Do("click button:OfflineButton");
            Assert.Equal(1f, Time.timeScale);
            game.Do("wait 3");
            Assert.True(GameManager.main.GameRemineTime() < remain);

            // Offline there is no revive; the result keeps the high score on this device and goes back to "Login".
            GameSave.main.diamonds = 20;
            BloodOut(game);
            Assert.True(ResultShown);
            Assert.Contains("Off line", game.Log);
            Assert.Equal(GameSceneUI.main.GetCurrentScore(), PlayerPrefs.GetInt("OfflineHighScore", -1));
            Assert.Equal("", game.Do("click button:Result OK"));
            Assert.True(RunUntil(() => game.Scene == "Login", 5f));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
