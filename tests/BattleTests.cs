// The battle through the game's own classes: "Demo 2" built by the host's scene builder, the prefabs registered by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class BattleTests : IDisposable
{
    public BattleTests()
    {
        EngineHost.Reset();
        EngineHost.PlayerPrefsPath = null;
        EngineHost.Log = _ => { };
        GameGrobal.isGuide = false;
        Scenes.RegisterAll();
    }

    public void Dispose()
    {
        GameGrobal.isGuide = false;
        EngineHost.Log = Console.WriteLine;
        EngineHost.Reset();
    }

    // The persistent singletons that "Login" leaves behind, with the tables the battle reads, built the way a scene is.
    internal static void Boot(int ballSkin = 0, int[] skillsLevel = null)
    {
        Kit.Scene("Battle Boot", () =>
        {
            GameObject persistent = Kit.Make("Persistent", null, typeof(Data), typeof(GameSave));
            Data data = persistent.GetComponent<Data>();
            data.enemyInfos = new List<EnemyInfoDictionary>();
            string[] names = Enum.GetNames(typeof(EnemyType));
            for (int i = 0; i < names.Length; i++)
            {
                bool boss = (EnemyType)i == EnemyType.Elephant || (EnemyType)i == EnemyType.Monkey;
                EnemyInfo info = new EnemyInfo { id = i.ToString(), name = names[i], maxiBlood = boss ? 500 : 10, isBoss = boss, moveSpeed = boss ? "4,8" : "4" };
                data.enemyInfos.Add(new EnemyInfoDictionary { id = info.id, info = info });
            }
            data.roundInfos = new List<RoundInfoDictionary>();
            for (int i = 0; i < 3; i++)
            {
                data.roundInfos.Add(new RoundInfoDictionary { id = i.ToString(), info = new RoundInfo { roundIndex = i, difficulty = i == 2 ? 9 : 1, timeCoefficient = "1;1", hpCoefficient = 1f, speedCoefficient = 1f } });
            }
            data.roundDetailingInfos = new List<RoundDetailingDictionary>
            {
                Round("1", 1, "0,3;1,2", "0,3,0;1,2,1"),
                Round("2", 1, "0,3;5,2", "0,3,0;5,2,1"),
                Round("3", 9, "7,1", "7,1,0"),
                Round("4", 9, "4,1", "4,1,0"),
            };
            data.skillsList = new List<Skill>();
            foreach (SkillType t in Enum.GetValues(typeof(SkillType)))
            {
                data.skillsList.Add(new Skill { id = (int)t, name = t.ToString(), shardId = (int)t, damages = new[] { 10, 20, 30 }, durations = new[] { 3f, 4f, 5f } });
            }
            data.ballSkinsList = new List<BallSkin>();
            data.animalSkinsList = new List<AnimalSkin>();
            data.shardsList = new List<Shard>();
            foreach (SkillType t in Enum.GetValues(typeof(SkillType)))
            {
                data.shardsList.Add(new Shard { id = (int)t, type = SHARD_TYPE.SKILL });
            }
            data.headIcon = new List<HeadIcon>();
            data.vipLevelInfo = new List<VIPLevelInfo> { new VIPLevelInfo { reviveDiscount = 1f } };

            GameSave save = persistent.GetComponent<GameSave>();
            save.isOnline = false;
            save.skillsLevel = skillsLevel ?? new[] { 1, 1, 1, 1, 1, 1 };
            save.ballSkinEquipped = ballSkin;
            save.animalSkinEquipped = 0;
            save.animalsKillCount = new int[names.Length];
            save.questProgress = new int[7];
            save.questState = new int[7];
            save.unlockHeadIcon = new List<int>();

            GameObject sound = Kit.Make("SoundManager", null, typeof(SoundManager), typeof(AudioSource));
            SoundManager sm = sound.GetComponent<SoundManager>();
            sm.bgmAudioSource = sound.GetComponent<AudioSource>();
            sm.effectAudioSourcePanel = Kit.Make("Effects", sound.transform, typeof(AudioSource), typeof(AudioSource)).transform;
            sm.buttonAudioSourcePanel = Kit.Make("Buttons", sound.transform, typeof(AudioSource)).transform;
        });
        EngineHost.LoadScene("Battle Boot");
        EngineHost.Tick(0.02f);
    }

    private static RoundDetailingDictionary Round(string id, int difficulty, string target, string enemies)
    {
        return new RoundDetailingDictionary { id = id, info = new RoundDetailing { id = id, difficulty = difficulty, roundTime = 60, roundTarget = target, roundEnemyInfo = enemies } };
    }

    internal static void LoadBattle()
    {
        EngineHost.LoadScene("Demo 2");
        EngineHost.Run(0.5f);
    }

    [Fact]
    public void Demo2_LoadsBall_SkipsIntro_SpawnsEnemies()
    {
        Boot();
        LoadBattle();

        GameManager gm = GameManager.main;
        Assert.NotNull(gm);
        Assert.NotNull(gm.ballInformation);
        Assert.Equal("Ball_DEFAULT(Clone)", gm.ballInformation.name);
        Assert.False(gm.ballInformation.gameObject.activeSelf);
        Assert.NotNull(GameStartShow.main.startShowBall);

        GameStartShow.main.Skip();
        Assert.True(gm.startShowOver);
        Assert.True(gm.ballInformation.gameObject.activeSelf);
        Assert.True(GameStartShow.main.gameCanvas.activeSelf);
        Assert.False(GameStartShow.main.showCanvas.activeSelf);

        // GameEnemy starts creating three seconds after the show.
        EngineHost.Run(4f);
        Assert.NotEmpty(GameData.main.enemyList);
        GameObject chicken = GameData.main.enemyList.First();
        Assert.StartsWith("Chicken ", chicken.name);
        Assert.Equal("Normal_Enemy", chicken.tag);
        Assert.True(chicken.GetComponent<EnemyInformation>().enemyInfo.maxiBlood > 0);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Intro_PlaysItsEventsToTheEnd()
    {
        Boot();
        LoadBattle();
        Assert.False(GameManager.main.startShowOver);
        Assert.False(GameStartShow.main.gameCanvas.activeSelf);
        // Turning around a target, the path in, the stampede: the clip's last event ends the show.
        EngineHost.Run(15f);
        Assert.True(GameManager.main.startShowOver);
        Assert.True(GameStartShow.main.gameCanvas.activeSelf);
        Assert.True(GameManager.main.ballInformation.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    private static List<GameObject> Enemies(string kind)
    {
        return GameData.main.enemyList.Where(e => e.name.StartsWith(kind + " ")).ToList();
    }

    private static void Kill(GameObject enemy)
    {
        ((NormalEnemyBlood)enemy.GetComponent<EnemyInformation>().BloodScript()).SetBlood(-1000, NormalEnemyDiedType.Normal, 1);
    }

    [Fact]
    public void Wave_KillsCountOnTheTargets_RoundCompletes_NextWaveComes()
    {
        Boot();
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(10f);
        GameManager gm = GameManager.main;
        Assert.Equal(1, gm.currentGameRound);
        Assert.Equal(3, Enemies("Chicken").Count);
        Assert.Equal(2, Enemies("Penguin").Count);
        WaveTargetItem chickens = (WaveTargetItem)gm.waveInfo.targetInfos[0].targetItem;
        Assert.Equal("0/3", chickens.nbLabel.text);
        // Seconds later they all still live and chase the ball.
        Assert.All(GameData.main.enemyList, e => Assert.True(e.activeInHierarchy));
        Assert.All(GameData.main.enemyList, e => Assert.True(e.GetComponent<EnemyInformation>().IsStartAction()));

        Kill(Enemies("Chicken")[0]);
        EngineHost.Run(0.1f);
        Assert.Equal("1/3", chickens.nbLabel.text);
        Assert.True(GameSceneUI.main.GetCurrentScore() > 0);
        foreach (GameObject e in Enemies("Chicken").Concat(Enemies("Penguin")).ToList())
        {
            Kill(e);
        }
        EngineHost.Run(0.1f);
        Assert.True(gm.IsQuestComplete());
        int scoreBeforeBonus = GameSceneUI.main.GetCurrentScore();
        // The time left turns into score, then the next wave comes.
        EngineHost.Run(15f);
        Assert.True(GameSceneUI.main.GetCurrentScore() > scoreBeforeBonus);
        Assert.Equal(2, gm.currentGameRound);
        Assert.False(gm.IsQuestComplete());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SkillButton_Boom_CoolsDown_ThenKillsTheEnemiesItReaches()
    {
        // Only Boom and Invincible unlocked: the two buttons carry those two.
        Boot(0, new[] { 1, 0, 0, 1, 0, 0 });
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(4f);
        BallSkillManager skills = BallSkillManager.main;
        BallSkillButton boom = skills.ballSkillsScript.First(b => b.icon.sprite.name == "Skill Skill_Boom");
        Assert.False(boom.buttonUseable);
        // Cooling takes GameGrobal.createSkillInterval seconds from the wave's start.
        EngineHost.Run(GameGrobal.createSkillInterval + 0.5f);
        Assert.True(boom.buttonUseable);
        Assert.Equal(0f, boom.mask.fillAmount, 3);

        List<GameObject> enemies = GameData.main.enemyList.ToList();
        Vector3 ball = GameManager.main.ballInformation.GetPosition();
        foreach (GameObject e in enemies)
        {
            e.transform.position = new Vector3(ball.x + 2f, 0f, ball.z + 2f);
        }
        boom.OnClick();
        Assert.False(boom.buttonUseable);
        Assert.Equal(1f, boom.mask.fillAmount);
        // The bomb explodes after its time; the blast kills those near it.
        EngineHost.Run(GameGrobal.boomTime + 1.5f);
        Assert.All(enemies, e => Assert.True(e.GetComponent<EnemyInformation>().IsDied()));
        Assert.True(GameSceneUI.main.GetCurrentScore() > 0);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Setting_PausesTheMatch_AndResumes()
    {
        Boot();
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(5f);
        GameSceneUI.main.Setting();
        Assert.True(GameSceneUI.main.SettingPanelActive());
        Assert.Equal(0f, Time.timeScale);
        Vector3 before = GameData.main.enemyList[0].transform.position;
        EngineHost.Run(2f);
        Assert.Equal(before, GameData.main.enemyList[0].transform.position);
        GameSceneUI.main.Setting();
        Assert.False(GameSceneUI.main.SettingPanelActive());
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BallSkinSkill_FiresWithTheSkillButton_RandomKill()
    {
        int executioner = (int)Enum.Parse(typeof(BallSkillType), "Executioner");
        Boot(executioner, new[] { 1, 0, 0, 1, 0, 0 });
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(4f + GameGrobal.createSkillInterval + 0.5f);
        int alive = GameData.main.enemyList.Count;
        Assert.True(alive > 0);
        BallSkillButton button = BallSkillManager.main.ballSkillsScript.First(b => b.icon.sprite.name == "Skill Skill_Invincible");
        Assert.True(button.buttonUseable);
        button.OnClick();
        EngineHost.Run(0.5f);
        Assert.True(GameData.main.enemyList.Count < alive);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Theory]
    [InlineData(SkillType.Skill_Boom)]
    [InlineData(SkillType.Skill_IceRain)]
    [InlineData(SkillType.Skill_Sword)]
    [InlineData(SkillType.Skill_Freeze)]
    [InlineData(SkillType.Skill_Missile)]
    public void SkillButton_EachSkill_HurtsTheEnemiesItReaches(SkillType skill)
    {
        int[] levels = new int[6];
        levels[(int)skill] = 1;
        levels[(int)SkillType.Skill_Invincible] = 1;
        Boot(0, levels);
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(4f + GameGrobal.createSkillInterval + 0.5f);
        List<GameObject> enemies = GameData.main.enemyList.ToList();
        Vector3 ball = GameManager.main.ballInformation.GetPosition();
        foreach (GameObject e in enemies)
        {
            e.transform.position = new Vector3(ball.x + 1.5f, 0f, ball.z + 1.5f);
        }
        BallSkillButton button = BallSkillManager.main.ballSkillsScript.First(b => b.icon.sprite.name == "Skill " + skill);
        Assert.True(button.buttonUseable);
        button.OnClick();
        // Some skills slow time down while they play out.
        EngineHost.Run(20f);
        Assert.True(GameManager.main.killCount.Sum() > 0);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Guide_StartsInItsBranch_AndStepsThroughNextGuide()
    {
        Boot();
        EngineHost.LoadScene("Guide");
        EngineHost.Run(0.5f);
        GameManager gm = GameManager.main;
        Assert.True(GameGrobal.isGuide);
        Assert.True(gm.startShowOver);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(gm._guideFrame.activeSelf);
        Assert.Equal(Localization.Get("GUIDE2"), gm._guideText.text);
        gm.NextGuide();
        Assert.Equal(Localization.Get("GUIDE3"), gm._guideText.text);
        gm.NextGuide();
        gm.NextGuide();
        Assert.Equal(Localization.Get("GUIDE15"), gm._guideText.text);
        gm.NextGuide();
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Pad_DraggedRight_PushesTheBallRight()
    {
        Boot();
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(1f);
        SnowBallPadActive pad = GameSetting.main.padControlScript.padActive;
        Assert.Equal(ControlType.Pad, GameSetting.main.controlType);
        Vector3 start = GameManager.main.ballInformation.GetPosition();
        UnityEngine.EventSystems.PointerEventData e = new UnityEngine.EventSystems.PointerEventData(null) { pointerId = 0, position = new Vector2(200f, 200f), eligibleForClick = true };
        pad.OnPointerDown(e);
        e.position = new Vector2(300f, 200f);
        pad.OnDrag(e);
        EngineHost.Run(1f);
        pad.OnPointerUp(e);
        Vector3 moved = GameManager.main.ballInformation.GetPosition() - start;
        Assert.True(moved.x > 0.5f, "moved " + moved);
        Assert.True(Mathf.Abs(moved.z) < moved.x);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Issue 5's path from the start: a new account, "Main", StartGame through "Loading2" into "Demo 2", the intro skipped.
    [Fact]
    public void FromTheStart_StartGame_ReachesDemo2_BallLoaded_IntroSkipped_EnemiesSpawn()
    {
        using (PlayPath play = new PlayPath())
        {
            Assert.True(play.GoToMain());
            play.Do("click MainScene.StartGame");
            Assert.True(play.RunUntil(() => play.Scene == "Demo 2" && GameManager.main != null && GameManager.main.ballInformation != null, 20f));
            play.Do("click GameStartShow.Skip");
            Assert.True(GameManager.main.startShowOver);
            Assert.True(play.RunUntil(() => GameData.main.enemyList.Count > 0, 10f));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
