// The battle through the game's own classes: "Demo 2" built by the host's scene builder, the prefabs registered by the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static PlayPath;

/// <summary>
/// Each test gets a fresh instance of this class from xUnit, so the constructor and Dispose run
/// around every single test. A typical test calls Boot, optionally edits the Data tables, calls
/// LoadBattle, skips the intro, then advances simulated time with EngineHost.Run or RunUntil and
/// asserts on the game's singletons. Most tests end by asserting that EngineHost.Exceptions is
/// empty, so any exception thrown inside the simulated frames fails the test even when every other
/// assertion held.
/// </summary>
public class BattleTests : IDisposable
{
    /// <summary>
    /// GameGrobal.isGuide is a static field, so it keeps its value across test instances and has to
    /// be set here before each test. Dispose sets it again afterwards.
    /// </summary>
    public BattleTests()
    {
        // Reset runs before anything else here, so nothing registered or loaded by an earlier test
        // is in place when this test's scenes are registered at the end of the constructor.
        EngineHost.Reset();
        EngineHost.PlayerPrefsPath = null;
        // Log output is thrown away during the test. Dispose puts Console.WriteLine back.
        EngineHost.Log = _ => { };
        GameGrobal.isGuide = false;
        // Registers the host's scenes, "Demo 2" among them. LoadBattle relies on that registration
        // to load the battle by name.
        Scenes.RegisterAll();
    }

    /// <summary>
    /// Undoes what the constructor set, in the opposite order: the guide flag, the log writer, then
    /// the host state. A test that changes other statics, such as GameGrobal.polickKillNb or
    /// CultureInfo.CurrentCulture, restores them itself in a finally block.
    /// </summary>
    public void Dispose()
    {
        GameGrobal.isGuide = false;
        EngineHost.Log = Console.WriteLine;
        EngineHost.Reset();
    }

    // The persistent singletons that "Login" leaves behind, with the tables the battle reads, built the way a scene is.
    internal static void Boot(int ballSkin = 0, int[] skillsLevel = null)
    {
        // The builder lambda is registered under the name "Battle Boot", and that is the name
        // LoadScene uses at the end of this method. Callers that want to change the tables
        // (Data.main.roundInfos, roundDetailingInfos, enemyInfos) must do it after Boot returns
        // and before LoadBattle.
        Kit.Scene("Battle Boot", () =>
        {
            // A root object (parent null) that carries both Data and GameSave. The rest of the
            // tests reach them as Data.main and GameSave.main.
            GameObject persistent = Kit.Make("Persistent", null, typeof(Data), typeof(GameSave));
            Data data = persistent.GetComponent<Data>();
            data.enemyInfos = new List<EnemyInfoDictionary>();
            // The loop casts the index i to EnemyType. This only lines up with names[i] while the
            // enum's values run 0, 1, 2 … in declaration order, because Enum.GetNames lists the
            // names in value order.
            string[] names = Enum.GetNames(typeof(EnemyType));
            for (int i = 0; i < names.Length; i++)
            {
                // Elephant and Monkey are the only bosses. They get 500 blood and the speed string
                // "4,8". Every other type gets 10 blood and "4". The boss test's numbers come from
                // this 500: a hit of 100 leaves 400/500 = 0.8 on the blood bar, and a further 400
                // kills it.
                bool boss = (EnemyType)i == EnemyType.Elephant || (EnemyType)i == EnemyType.Monkey;
                EnemyInfo info = new EnemyInfo { id = i.ToString(), name = names[i], maxiBlood = boss ? 500 : 10, isBoss = boss, moveSpeed = boss ? "4,8" : "4" };
                data.enemyInfos.Add(new EnemyInfoDictionary { id = info.id, info = info });
            }
            // Three round entries with roundIndex 0, 1 and 2. Index 2 has difficulty 9 and the
            // others have 1, and all coefficients are 1. WaveProgression later sets index 1 to
            // blood x2 and speed x1.5, and BootBossWave makes index 0 difficulty 9.
            data.roundInfos = new List<RoundInfoDictionary>();
            for (int i = 0; i < 3; i++)
            {
                data.roundInfos.Add(new RoundInfoDictionary { id = i.ToString(), info = new RoundInfo { roundIndex = i, difficulty = i == 2 ? 9 : 1, timeCoefficient = "1;1", hpCoefficient = 1f, speedCoefficient = 1f } });
            }
            // Two difficulty-1 rounds and two difficulty-9 rounds. roundTarget is a list of
            // "type,count" pairs split by ';', and roundEnemyInfo repeats each type and count with
            // a third field. Round "1" has 3 of type 0 and 2 of type 1, which the wave tests find
            // as three chickens and two penguins. The two difficulty-9 rounds each name a single
            // type with count 1, and BootBossWave keeps only the one whose target names its boss.
            data.roundDetailingInfos = new List<RoundDetailingDictionary>
            {
                Round("1", 1, "0,3;1,2", "0,3,0;1,2,1"),
                Round("2", 1, "0,3;5,2", "0,3,0;5,2,1"),
                Round("3", 9, "7,1", "7,1,0"),
                Round("4", 9, "4,1", "4,1,0"),
            };
            // One Skill per SkillType, with id and shardId equal to the enum value and three
            // damage and duration entries each. No other skill data is set.
            data.skillsList = new List<Skill>();
            foreach (SkillType t in Enum.GetValues(typeof(SkillType)))
            {
                data.skillsList.Add(new Skill { id = (int)t, name = t.ToString(), shardId = (int)t, damages = new[] { 10, 20, 30 }, durations = new[] { 3f, 4f, 5f } });
            }
            data.ballSkinsList = new List<BallSkin>();
            data.animalSkinsList = new List<AnimalSkin>();
            data.shardsList = new List<Shard>();
            // A SKILL shard for every SkillType, with the same id as its skill, so each skill's
            // shardId finds a shard.
            foreach (SkillType t in Enum.GetValues(typeof(SkillType)))
            {
                data.shardsList.Add(new Shard { id = (int)t, type = SHARD_TYPE.SKILL });
            }
            data.headIcon = new List<HeadIcon>();
            // A single VIP level, with a reviveDiscount of 1.
            data.vipLevelInfo = new List<VIPLevelInfo> { new VIPLevelInfo { reviveDiscount = 1f } };

            GameSave save = persistent.GetComponent<GameSave>();
            save.isOnline = false;
            // Six levels, indexed by SkillType value (SkillButton writes levels[(int)skill]). The
            // default of all ones enables every skill. The tests that pass { 1, 0, 0, 1, 0, 0 }
            // leave only the skill buttons they look up by sprite name.
            save.skillsLevel = skillsLevel ?? new[] { 1, 1, 1, 1, 1, 1 };
            save.ballSkinEquipped = ballSkin;
            save.animalSkinEquipped = 0;
            // One kill counter per enemy type, sized from the same names array. killCount on
            // GameManager is indexed by (int)EnemyType in the tests.
            save.animalsKillCount = new int[names.Length];
            save.questProgress = new int[7];
            save.questState = new int[7];
            save.unlockHeadIcon = new List<int>();

            // The sound manager gets its music source on its own object. It also gets two child
            // objects: "Effects" with two AudioSource components and "Buttons" with one.
            GameObject sound = Kit.Make("SoundManager", null, typeof(SoundManager), typeof(AudioSource));
            SoundManager sm = sound.GetComponent<SoundManager>();
            sm.bgmAudioSource = sound.GetComponent<AudioSource>();
            sm.effectAudioSourcePanel = Kit.Make("Effects", sound.transform, typeof(AudioSource), typeof(AudioSource)).transform;
            sm.buttonAudioSourcePanel = Kit.Make("Buttons", sound.transform, typeof(AudioSource)).transform;
        });
        // Loading the boot scene and ticking once for 0.02 s lets the objects built above start
        // before the battle scene is loaded.
        EngineHost.LoadScene("Battle Boot");
        EngineHost.Tick(0.02f);
    }

    /// <summary>
    /// Every round row gets a 60-second roundTime. The clock test shortens row 0 to 4 seconds.
    /// </summary>
    private static RoundDetailingDictionary Round(string id, int difficulty, string target, string enemies)
    {
        return new RoundDetailingDictionary { id = id, info = new RoundDetailing { id = id, difficulty = difficulty, roundTime = 60, roundTarget = target, roundEnemyInfo = enemies } };
    }

    /// <summary>
    /// After this half second the intro is still playing: the intro test checks that startShowOver
    /// is false and the game canvas is hidden right after LoadBattle. Tests that do not care about
    /// the intro call GameStartShow.main.Skip next.
    /// </summary>
    internal static void LoadBattle()
    {
        EngineHost.LoadScene("Demo 2");
        EngineHost.Run(0.5f);
    }

    /// <summary>
    /// With ballSkin 0 the ball's object is named "Ball_DEFAULT(Clone)" and stays inactive while
    /// the intro runs. Skip must both end the show and switch the ball and the game canvas on.
    /// </summary>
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
        // Four seconds after Skip covers the three-second delay before enemies are created. The
        // first one must be a chicken, named "Chicken " plus a suffix, with the "Normal_Enemy"
        // tag.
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
        // The fifteen seconds must cover the whole intro clip. The test checks the same three
        // results that Skip produces.
        Assert.True(GameManager.main.startShowOver);
        Assert.True(GameStartShow.main.gameCanvas.activeSelf);
        Assert.True(GameManager.main.ballInformation.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// The kind must be followed by a space. This way a kind whose name is the start of another
    /// kind's name does not also pick up that other kind. The result is a copy, so killing enemies
    /// while looping over it does not change the list being looped over.
    /// </summary>
    private static List<GameObject> Enemies(string kind)
    {
        return GameData.main.enemyList.Where(e => e.name.StartsWith(kind + " ")).ToList();
    }

    /// <summary>
    /// The cast works only for enemies whose blood script is a NormalEnemyBlood; a boss would throw
    /// InvalidCastException here. A change of -1000 is far more than the 10 or 20 blood that the
    /// normal enemies have in these tables, so one call kills the enemy.
    /// </summary>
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
        // Ten seconds after Skip, all five enemies of round "1" are on the field.
        EngineHost.Run(10f);
        GameManager gm = GameManager.main;
        Assert.Equal(1, gm.currentGameRound);
        Assert.Equal(3, Enemies("Chicken").Count);
        Assert.Equal(2, Enemies("Penguin").Count);
        // targetInfos[0] is the chicken target of round "1". Its label counts kills against the 3
        // in "0,3".
        WaveTargetItem chickens = (WaveTargetItem)gm.waveInfo.targetInfos[0].targetItem;
        Assert.Equal("0/3", chickens.nbLabel.text);
        // Seconds later they all still live and chase the ball.
        Assert.All(GameData.main.enemyList, e => Assert.True(e.activeInHierarchy));
        Assert.All(GameData.main.enemyList, e => Assert.True(e.GetComponent<EnemyInformation>().IsStartAction()));

        // A single kill moves the label from "0/3" to "1/3" and adds score.
        Kill(Enemies("Chicken")[0]);
        EngineHost.Run(0.1f);
        Assert.Equal("1/3", chickens.nbLabel.text);
        Assert.True(GameSceneUI.main.GetCurrentScore() > 0);
        // Killing the remaining chickens and both penguins fulfils both targets of "0,3;1,2", so
        // the quest is complete.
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
    public void Wave_EveryPenguinKind_AndABearInRange_ComeForTheBall()
    {
        Boot();
        // Replaces both difficulty-1 rows with a single round "1". It has four enemies of type 1
        // and one of type 8, which the test's comment calls penguins and a bear: five in all, the
        // count RunUntil waits for.
        Data.main.roundDetailingInfos.RemoveAll(r => r.info.difficulty == 1);
        Data.main.roundDetailingInfos.Add(Round("1", 1, "1,4;8,1", "1,4,0;8,1,0"));
        LoadBattle();
        GameStartShow.main.Skip();
        Assert.True(RunUntil(() => GameData.main.enemyList.Count == 5, 10f));
        // Before they start moving: one penguin of each move kind, all of them and the bear 14 units from the ball.
        Vector3 ball = GameManager.main.ballInformation.GetPosition();
        for (int i = 0; i < 5; i++)
        {
            GameObject e = GameData.main.enemyList[i];
            // Rotating (14, -1, 0) about the vertical axis by 72 degrees times i spreads the five
            // enemies evenly around the ball. Each one is 14 units away horizontally and one unit
            // below the ball's centre, about 14.04 units in a straight line.
            e.transform.position = ball + Quaternion.Euler(new Vector3(0f, 72f * i, 0f)) * new Vector3(14f, -1f, 0f);
            PenguinMove penguin = e.GetComponent<PenguinMove>();
            if (penguin != null)
            {
                // The bear has no PenguinMove component, so the null check skips it. Penguins get
                // the move kind i % 4, which for i from 0 to 4 gives 0, 1, 2, 3, 0.
                penguin.moveType = (PenguinMove.PenguinMoveType)(i % 4);
            }
        }
        EngineHost.Run(8f);
        ball = GameManager.main.ballInformation.GetPosition();
        // After 8 s every enemy, the bear included, must be within 11 units of where the ball is
        // now. The position is read again because the ball may have moved.
        Assert.All(GameData.main.enemyList, e => Assert.True(Vector3.Distance(e.transform.position, ball) < 11f, e.name + " at " + e.transform.position));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Setting_PausesTheMatch_AndResumes()
    {
        Boot();
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(5f);
        // The first call opens the settings panel and sets Time.timeScale to 0. A second call
        // closes it and sets 1 again. While it is open, two seconds of host time must leave the
        // first enemy exactly where it was.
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
        // The skin index is parsed from the name "Executioner", so the test follows that enum
        // member wherever it sits. Boot uses that value as ballSkinEquipped.
        int executioner = (int)Enum.Parse(typeof(BallSkillType), "Executioner");
        Boot(executioner, new[] { 1, 0, 0, 1, 0, 0 });
        LoadBattle();
        GameStartShow.main.Skip();
        // Four seconds for enemies to arrive, plus one createSkillInterval for the skill buttons
        // to fill, plus half a second of margin. SkillButton and the cooldown test wait the same
        // amount.
        EngineHost.Run(4f + GameGrobal.createSkillInterval + 0.5f);
        int alive = GameData.main.enemyList.Count;
        Assert.True(alive > 0);
        // The button is found by the sprite name "Skill " followed by the SkillType name. First
        // throws if no button shows that sprite. With skill levels { 1, 0, 0, 1, 0, 0 }, the
        // Skill_Invincible button must be among those shown.
        BallSkillButton button = BallSkillManager.main.ballSkillsScript.First(b => b.icon.sprite.name == "Skill Skill_Invincible");
        Assert.True(button.buttonUseable);
        button.OnClick();
        EngineHost.Run(0.5f);
        // Half a second after the click, fewer enemies must be in the list than before it.
        Assert.True(GameData.main.enemyList.Count < alive);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// Enables only the requested skill and Skill_Invincible by giving them level 1, then boots,
    /// loads, skips the intro and waits for the buttons as above. It returns the button for the
    /// requested skill. When skill is Skill_Invincible itself, only that one skill is enabled.
    /// </summary>
    private static BallSkillButton SkillButton(SkillType skill)
    {
        int[] levels = new int[6];
        levels[(int)skill] = 1;
        levels[(int)SkillType.Skill_Invincible] = 1;
        Boot(0, levels);
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(4f + GameGrobal.createSkillInterval + 0.5f);
        return BallSkillManager.main.ballSkillsScript.First(b => b.icon.sprite.name == "Skill " + skill);
    }

    [Theory]
    [InlineData(SkillType.Skill_Boom)]
    [InlineData(SkillType.Skill_IceRain)]
    [InlineData(SkillType.Skill_Sword)]
    [InlineData(SkillType.Skill_Freeze)]
    [InlineData(SkillType.Skill_Missile)]
    public void SkillButton_EachSkill_HurtsTheEnemiesItReaches(SkillType skill)
    {
        BallSkillButton button = SkillButton(skill);
        List<GameObject> enemies = GameData.main.enemyList.ToList();
        Vector3 ball = GameManager.main.ballInformation.GetPosition();
        foreach (GameObject e in enemies)
        {
            // Every enemy is put 1.5 units from the ball along both x and z, about 2.12 units away
            // horizontally and at height 0, so each skill's reach covers them.
            e.transform.position = new Vector3(ball.x + 1.5f, 0f, ball.z + 1.5f);
        }
        Assert.True(button.buttonUseable);
        button.OnClick();
        // Some skills slow time down while they play out.
        EngineHost.Run(20f);
        Assert.True(GameManager.main.killCount.Sum() > 0);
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
        // The same event object serves for down, drag and up, with pointer id 0. Only its position
        // changes, so the drag is 100 pixels to the right and 0 pixels vertically.
        UnityEngine.EventSystems.PointerEventData e = new UnityEngine.EventSystems.PointerEventData(null) { pointerId = 0, position = new Vector2(200f, 200f), eligibleForClick = true };
        pad.OnPointerDown(e);
        e.position = new Vector2(300f, 200f);
        pad.OnDrag(e);
        EngineHost.Run(1f);
        pad.OnPointerUp(e);
        Vector3 moved = GameManager.main.ballInformation.GetPosition() - start;
        // One second after the drag, the ball must have moved more than 0.5 units along x. Its
        // movement along z must also be smaller than along x, so the push was mostly to the right.
        Assert.True(moved.x > 0.5f, "moved " + moved);
        Assert.True(Mathf.Abs(moved.z) < moved.x);
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---------------------------------------------------------------- bosses

    // The first wave made a boss wave of that boss alone (the round table of difficulty 9 that names it).
    private static void BootBossWave(EnemyType boss, int ballSkin = 0)
    {
        Boot(ballSkin);
        // Giving round index 0 difficulty 9 makes the first wave draw from the difficulty-9 rows
        // of the detail table.
        Data.main.roundInfos[0].info.difficulty = 9;
        // Removes every difficulty-9 row except the one whose target is exactly the boss's value
        // followed by ",1". The wave then has that boss alone. Rows of difficulty 1 are untouched.
        Data.main.roundDetailingInfos.RemoveAll(r => r.info.difficulty == 9 && r.info.roundTarget != (int)boss + ",1");
        LoadBattle();
        GameStartShow.main.Skip();
    }

    private static bool HasState(EnemyInformation info, Enum state) => info.ContainsState(state);

    /// <summary>
    /// nameCard is the index into ShowBossName.main.bossNames expected to light up for that boss: 1
    /// for the elephant and 0 for the monkey.
    /// </summary>
    [Theory]
    [InlineData(EnemyType.Elephant, 1)]
    [InlineData(EnemyType.Monkey, 0)]
    public void Boss_ShowsItsName_UsesSkillsOnTimers_HitsTheBall_BleedsAndDiesPayingGold(EnemyType type, int nameCard)
    {
        BootBossWave(type);
        Assert.True(GameManager.main.IsBossWave());
        // The boss appears within five seconds, and at that point RoundTip shows its Boss tip
        // while the boss has not yet started acting.
        Assert.True(RunUntil(() => GameData.main.bossList.Count > 0, 5f));
        Assert.True(RoundTip.main.tips[(int)RoundTipType.Boss].activeSelf);
        BossInformation boss = GameData.main.bossList[0].GetComponent<BossInformation>();
        Assert.False(boss.IsStartAction());
        // The intro: the close-up ends on the name card, then the boss starts.
        Assert.True(RunUntil(() => ShowBossName.main.bossNames[nameCard].activeSelf, 5f));
        // The name card must be shown first. Then the boss must start within ten seconds, with the
        // card hidden again.
        Assert.True(RunUntil(() => boss.IsStartAction(), 10f));
        Assert.False(ShowBossName.main.bossNames[nameCard].activeSelf);
        // The mammoth has broken out of its snowball.
        Assert.False(boss is ElephantInformation elephant && elephant.bossShowBall.activeSelf);
        Assert.Equal(boss.BloodScript().maxiBlood, boss.BloodScript().currentBlood);

        // It walks to the ball, and its swing costs the ball blood.
        BallInformation ball = GameManager.main.ballInformation;
        Assert.True(RunUntil(() => ball.currentBlood < ball.maxiBlood, 5f));
        // From here the ball takes no more hits (its game would end).
        BallState.main.AddState(BallStateType.CantBeenAttack);
        // A skill comes on its timer and ends.
        Assert.True(RunUntil(() => HasState(boss, BossState.Skill), 15f));
        Assert.True(RunUntil(() => !HasState(boss, BossState.Skill), 10f));
        if (type == EnemyType.Monkey)
        {
            // The bananas that it throws on its timer fly from its hands toward the ball.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<MonkeySkill_Attack_BananaBullet>().Any(b => Vector3.Distance(b.transform.position, boss.transform.position) > 10f), 30f));
        }

        // Hits make the blood bar fall.
        WaveTargetBoss bar = (WaveTargetBoss)GameManager.main.waveInfo.targetInfos[3].targetItem;
        Assert.Equal(1f, bar.bloodImg.fillAmount);
        ((BossBlood)boss.BloodScript()).SetBlood(-100);
        // SetBlood(-100) on a 500-blood boss leaves 400. The bar's fill must read 400 / 500 = 0.8,
        // to three decimal places.
        Assert.Equal(0.8f, bar.bloodImg.fillAmount, 3);
        // Gold and score are read before the killing blow. The 50 gold and the at least 400 points
        // are measured from these values.
        int gold = GameSave.main.gold;
        int score = GameSceneUI.main.GetCurrentScore();
        ((BossBlood)boss.BloodScript()).SetBlood(-400);
        // The further -400 takes the remaining 400 blood to 0. The boss must then be dead, gone
        // from bossList, and the wave's quest complete, all at once without running any frames.
        Assert.True(boss.IsDied());
        Assert.Empty(GameData.main.bossList);
        Assert.True(GameManager.main.IsQuestComplete());
        // Its death pays 50 gold as the money bursts out; the boss's hit points turn into score.
        EngineHost.Run(2f);
        Assert.Equal(gold + 50, GameSave.main.gold);
        Assert.True(GameSceneUI.main.GetCurrentScore() >= score + 400);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Boss_TheMonkeyLeapsOntoAFarBall_AndItsLandingHurts()
    {
        // The monkey has to be acting before the ball is moved, or the jump would not be tried.
        BootBossWave(EnemyType.Monkey);
        Assert.True(RunUntil(() => GameData.main.bossList.Count > 0 && GameData.main.bossList[0].GetComponent<BossInformation>().IsStartAction(), 15f));
        BossInformation monkey = GameData.main.bossList[0].GetComponent<BossInformation>();
        BallInformation ball = GameManager.main.ballInformation;
        // The ball far away (beyond 20): the death jump lands on the ball's place.
        ball.transform.position = new Vector3(0f, 1f, -30f);
        Assert.True(RunUntil(() => HasState(monkey, BossState.Skill), 1f));
        Assert.True(RunUntil(() => ball.currentBlood < ball.maxiBlood, 10f));
        Assert.True(Vector3.Distance(monkey.transform.position, new Vector3(0f, 0f, -30f)) < 4f, "monkey at " + monkey.transform.position);
        // The ring of bananas from its landing flies out over the ground.
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<MonkeySkill_DeathJumpBanana>().Count(b => Vector3.Distance(b.transform.position, monkey.transform.position) > 3f) == 8, 2f));
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---------------------------------------------------------------- normal enemies

    // The first wave made of two animals of that kind.
    private static void BootWaveOf(EnemyType type)
    {
        Boot();
        Data.main.roundDetailingInfos[0].info.roundTarget = (int)type + ",2";
        Data.main.roundDetailingInfos[0].info.roundEnemyInfo = (int)type + ",2,0";
        LoadBattle();
        GameStartShow.main.Skip();
    }

    [Theory]
    [InlineData(EnemyType.Chicken)]
    [InlineData(EnemyType.Penguin)]
    [InlineData(EnemyType.fox)]
    [InlineData(EnemyType.Pig)]
    [InlineData(EnemyType.Deer)]
    [InlineData(EnemyType.Bigbear)]
    [InlineData(EnemyType.bear)]
    [InlineData(EnemyType.LittleChicken)]
    public void NormalEnemy_RunsItsBehaviour_AndTheInvincibleBallRollingIntoItKillsIt(EnemyType type)
    {
        BootWaveOf(type);
        // Kinds are matched with type.ToString(), so the enemy objects' names must begin with the
        // EnemyType name exactly as it is written, such as "fox" or "bear".
        Assert.True(RunUntil(() => Enemies(type.ToString()).Count == 2, 8f));
        GameObject first = Enemies(type.ToString())[0];
        EnemyInformation info = first.GetComponent<EnemyInformation>();
        // A bear starts 3 s after its ice cube has fallen (3 s).
        Assert.True(RunUntil(() => info.IsStartAction(), 8f));
        EngineHost.Run(10f);
        BallInformation ball = GameManager.main.ballInformation;
        // After ten seconds of action, the bear must still be more than 10 units from the ball.
        // Every other kind must have cost the ball blood by then.
        if (type == EnemyType.bear)
        {
            // The bear keeps its distance and throws ice at the ball.
            Assert.True(Vector3.Distance(first.transform.position, ball.GetPosition()) > 10f);
        }
        else
        {
            // The others come for the ball and hurt it on contact.
            Assert.True(ball.currentBlood < ball.maxiBlood);
        }
        // Only the chicken wave is checked for eggs.
        if (type == EnemyType.Chicken)
        {
            Assert.NotEmpty(GameData.main.eggList);
        }
        // Invincible, the ball kills what it rolls into: a kill on the targets, score and combo.
        ball.ballEffect.Invincible();
        // With the ball invincible and placed one unit above the first enemy, that enemy must die
        // within a second. killCount at the type's index must then be at least 1.
        ball.transform.position = first.transform.position + Vector3.up;
        Assert.True(RunUntil(() => info.IsDied(), 1f));
        EngineHost.Run(0.5f);
        Assert.True(GameManager.main.killCount[(int)type] >= 1);
        Assert.True(GameSceneUI.main.GetCurrentScore() > 0);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void NormalEnemy_ThePigsDash_EndsAtTheArenasEdge()
    {
        BootWaveOf(EnemyType.Pig);
        Assert.True(RunUntil(() => Enemies("Pig").Count == 2, 8f));
        // The pig's Rigidbody is taken from its body script. It is watched for speed above 5, then
        // for turning kinematic when the dash ends.
        Rigidbody pig = Enemies("Pig")[0].GetComponent<EnemyInformation>().BodyScript().GetRigidbody();
        BallState.main.AddState(BallStateType.CantBeenAttack);
        // Ten seconds after it starts, near the ball, it dashes straight ahead; the walkable ground's border stops it.
        Assert.True(RunUntil(() => pig.velocity.magnitude > 5f, 20f));
        Assert.True(RunUntil(() => pig.isKinematic, 10f), "pig at " + pig.transform.position);
        // Where the dash stops must be inside the square of half-width 40 around the origin.
        Assert.True(Mathf.Max(Mathf.Abs(pig.transform.position.x), Mathf.Abs(pig.transform.position.z)) <= 40f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void NormalEnemy_TouchingTheBall_HurtsItOncePerBeenAttackWindow()
    {
        BootWaveOf(EnemyType.Penguin);
        Assert.True(RunUntil(() => Enemies("Penguin").Count == 2 && Enemies("Penguin").All(e => e.GetComponent<EnemyInformation>().IsStartAction()), 8f));
        BallInformation ball = GameManager.main.ballInformation;
        foreach (GameObject e in Enemies("Penguin"))
        {
            // Both penguins are put one unit below the ball's centre, so they touch the ball on
            // every physics step.
            e.transform.position = ball.GetPosition() - Vector3.up;
        }
        EngineHost.Run(0.1f);
        // Both touch it on every physics step, yet one hit of 20 counts until beenAttackTime has passed.
        Assert.Equal(ball.maxiBlood - 20, ball.currentBlood);
        EngineHost.Run(ball.beenAttackTime);
        Assert.Equal(ball.maxiBlood - 40, ball.currentBlood);
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---------------------------------------------------------------- enemies and bosses cut short: pauses, interruptions, reuse

    [Fact]
    public void Boss_AFreezeEndsOnceWhenItFallsOverAPause_AndAnUnfrozenDeathCostsNoFreeze()
    {
        BootBossWave(EnemyType.Elephant);
        Assert.True(RunUntil(() => GameData.main.bossList.Count > 0 && GameData.main.bossList[0].GetComponent<BossInformation>().IsStartAction(), 15f));
        BossInformation boss = GameData.main.bossList[0].GetComponent<BossInformation>();
        BossBlood blood = (BossBlood)boss.BloodScript();
        BallState.main.AddState(BallStateType.CantBeenAttack);
        ((BossEffect)boss.EffectScript()).Freeze();
        boss.Falldown();
        int fallen = blood.currentBlood;
        GameManager.main.Pause(true);
        EngineHost.Run(0.5f);
        GameManager.main.Pause(false);
        EngineHost.Run(GameGrobal.freezeTime + 1f);
        Assert.Equal(fallen, blood.currentBlood);
        // Unfrozen, its death scores its blood and the bonus only.
        int score = GameSceneUI.main.GetCurrentScore();
        // Taking away exactly the remaining blood kills the boss. The score must then rise by that
        // blood plus (int)(bossBonusScoreRatio × maxiBlood), with maxiBlood 500 from Boot, and by
        // nothing more.
        blood.SetBlood(-fallen);
        Assert.Equal(score + fallen + (int)(GameGrobal.bossBonusScoreRatio * blood.maxiBlood), GameSceneUI.main.GetCurrentScore());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void NormalEnemy_KeepsItsSpeedOverAPause_AndTheDeerInterruptedInItsBoostStands()
    {
        BootWaveOf(EnemyType.Deer);
        Assert.True(RunUntil(() => Enemies("Deer").Count == 2 && Enemies("Deer")[0].GetComponent<EnemyInformation>().IsStartAction(), 8f));
        BallState.main.AddState(BallStateType.CantBeenAttack);
        EnemyMove deer = Enemies("Deer")[0].GetComponent<EnemyInformation>().MoveScript();
        GameManager.main.Pause(true);
        EngineHost.Run(0.5f);
        GameManager.main.Pause(false);
        EngineHost.Run(0.1f);
        // 0.1 s after the pause ends, the agent's speed must equal the original speed to three
        // decimal places. Then within 20 s it must rise above it (the boost).
        Assert.Equal(deer.GetOriginalSpeed(), deer.GetAgent().speed, 3);
        Assert.True(RunUntil(() => deer.GetAgent().speed > deer.GetOriginalSpeed(), 20f));
        // Interrupting the deer during its boost must leave the agent at speed 0 one second later.
        deer.Interrupt();
        EngineHost.Run(1f);
        Assert.Equal(0f, deer.GetAgent().speed);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void NormalEnemy_APigKilledReadyingItsDash_DashesAgainWhenReused_AndShowsNoDashWhenDizzyOrCaught()
    {
        BootWaveOf(EnemyType.Pig);
        Assert.True(RunUntil(() => Enemies("Pig").Count == 2, 8f));
        BallState.main.AddState(BallStateType.CantBeenAttack);
        GameObject pig = Enemies("Pig")[0];
        EnemyInformation info = pig.GetComponent<EnemyInformation>();
        Rigidbody body = info.BodyScript().GetRigidbody();
        // The test waits until the pig's body is no longer kinematic before killing it. The pig
        // name and the test title call this state readying its dash.
        Assert.True(RunUntil(() => !body.isKinematic, 20f));
        Kill(pig);
        Assert.True(RunUntil(() => !pig.activeSelf, 2f));
        // Creating one pig after the kill must hand back the same GameObject: the test checks
        // pig.activeSelf on the original reference. The reused pig must then get back to a
        // non-kinematic body.
        GameEnemy.main.CreateEnemy((int)EnemyType.Pig, 1);
        EngineHost.Run(0.1f);
        Assert.True(pig.activeSelf);
        Assert.True(RunUntil(() => !body.isKinematic, 20f));
        // After Dizziness, and again after a black hole for every pig, the animator's "Dash" flag
        // must be false.
        info.Dizziness();
        Assert.False(info.AnimationScript().GetAnimator().GetBool("Dash"));
        BlackHoleManager.main.LaunchBlackHole();
        Assert.All(Enemies("Pig"), p => Assert.False(p.GetComponent<EnemyInformation>().AnimationScript().GetAnimator().GetBool("Dash")));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Egg_FrozenStaysWholeOverAPause_AndWhenEatenLeavesNoFreezeToItsNextUse()
    {
        BootWaveOf(EnemyType.Chicken);
        BallState.main.AddState(BallStateType.CantBeenAttack);
        Assert.True(RunUntil(() => GameData.main.eggList.Count > 0, 20f));
        Egg egg = GameData.main.eggList[0];
        // The egg is frozen and the match paused for longer than freezeTime. While the pause
        // lasts, the egg must stay in eggList.
        egg.Freeze();
        GameManager.main.Pause(true);
        EngineHost.Run(GameGrobal.freezeTime + 1f);
        Assert.Contains(egg, GameData.main.eggList);
        GameManager.main.Pause(false);
        EngineHost.Run(0.1f);
        // Right after resuming, the egg's animator must still be stopped, since its freeze time
        // did not run during the pause.
        Assert.True(egg.GetComponent<Animator>().speed < 0.001f);
        egg.EatEgg(4);
        EngineHost.Run(0.2f);
        // Spawning one "Egg" from the effect pool must return this same transform, so the eaten
        // egg went back to the pool. Init then prepares it as a new egg, and freezeTime plus half
        // a second later it must still be in eggList.
        Assert.Same(egg.transform, GamePoolManager.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Egg", egg.transform.position, Quaternion.identity));
        egg.Init();
        EngineHost.Run(GameGrobal.freezeTime + 0.5f);
        Assert.Contains(egg, GameData.main.eggList);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Thorns_PointTheWayTheyFlyOut()
    {
        Boot();
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(1f);
        BallSkillManager.main.ActiveThorn();
        EngineHost.Run(0.1f);
        Thorn thorn = UnityEngine.Object.FindObjectOfType<Thorn>();
        for (int i = 0; i < thorn.thornPanel.childCount; i++)
        {
            Transform spike = thorn.thornPanel.GetChild(i);
            // Every spike child must face, within 0.1 degrees, the direction from the thorn's
            // centre to that spike.
            Assert.True(Vector3.Angle(spike.forward, spike.position - thorn.transform.position) < 0.1f);
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---------------------------------------------------------------- the ball skins' own skills

    [Theory]
    [InlineData(BallSkillType.Freeze)]
    [InlineData(BallSkillType.Thorns)]
    [InlineData(BallSkillType.Avoidance)]
    [InlineData(BallSkillType.Ice)]
    [InlineData(BallSkillType.Venom)]
    [InlineData(BallSkillType.Trail)]
    [InlineData(BallSkillType.Tornado)]
    [InlineData(BallSkillType.Thunderbolt)]
    [InlineData(BallSkillType.Police)]
    [InlineData(BallSkillType.MultipleBallTornado)]
    [InlineData(BallSkillType.Gravitation)]
    public void BallSkinSkill_KillsTheAnimalsAroundTheBall(BallSkillType skill)
    {
        // The skin index passed to Boot is the BallSkillType value, so each skin brings the skill
        // of the same value. Skill levels { 1, 0, 0, 1, 0, 0 } are kept the same for every case.
        Boot((int)skill, new[] { 1, 0, 0, 1, 0, 0 });
        LoadBattle();
        GameStartShow.main.Skip();
        Assert.True(RunUntil(() => GameData.main.enemyList.Count == 5, 8f));
        Vector3 ball = GameManager.main.ballInformation.GetPosition();
        foreach (GameObject e in GameData.main.enemyList)
        {
            // All five enemies are put 3 units from the ball along both x and z, about 4.24 units
            // away horizontally. After the skill and 10 s, at least one kill and some score are
            // expected.
            e.transform.position = new Vector3(ball.x + 3f, 0f, ball.z + 3f);
        }
        BallSkillManager.main.ActiveBallSkill();
        EngineHost.Run(10f);
        Assert.True(GameManager.main.killCount.Sum() > 0);
        Assert.True(GameSceneUI.main.GetCurrentScore() > 0);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Theory]
    [InlineData(BallSkillType.Liveness, BallStateType.Health)]
    [InlineData(BallSkillType.Aggression, BallStateType.Dash)]
    public void BallSkinSkill_PutsTheBallInItsState(BallSkillType skill, BallStateType state)
    {
        Boot((int)skill);
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(1f);
        Vector3 start = GameManager.main.ballInformation.GetPosition();
        BallSkillManager.main.ActiveBallSkill();
        EngineHost.Run(0.5f);
        // Half a second after the skill is fired, the ball must be in the state of that skill:
        // Health for Liveness and Dash for Aggression.
        Assert.True(BallState.main.ContainState(state));
        if (skill == BallSkillType.Aggression)
        {
            // The hedgehog dashes the way it faces, until a wall at the arena's border ends the dash.
            Assert.True(Vector3.Distance(GameManager.main.ballInformation.GetPosition(), start) > 2f);
            // The dash state must end within ten seconds. The ball must then stand strictly inside
            // 40 units of the origin along both x and z.
            Assert.True(RunUntil(() => !BallState.main.ContainState(state), 10f));
            Vector3 end = GameManager.main.ballInformation.GetPosition();
            Assert.True(Mathf.Abs(end.x) < 40f && Mathf.Abs(end.z) < 40f);
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BallSkinSkill_Dizziness_MakesTheAnimalsDizzy_AndTheBallThenKillsThem()
    {
        Boot((int)BallSkillType.Dizziness);
        LoadBattle();
        GameStartShow.main.Skip();
        Assert.True(RunUntil(() => GameData.main.enemyList.Count == 5, 8f));
        BallInformation ball = GameManager.main.ballInformation;
        GameObject chicken = Enemies("Chicken")[0];
        EnemyInformation info = chicken.GetComponent<EnemyInformation>();
        // The chicken is put 4 units to the ball's right and one unit lower. The Dizziness state
        // must reach it within two seconds of the skill being fired.
        chicken.transform.position = ball.GetPosition() + new Vector3(4f, -1f, 0f);
        BallSkillManager.main.ActiveBallSkill();
        Assert.True(RunUntil(() => info.ContainsState(NormalEnemyState.Dizziness), 2f));
        ball.transform.position = chicken.transform.position + Vector3.up;
        // The ball on top of the dizzy chicken must either kill it or record at least one kill
        // within two seconds.
        Assert.True(RunUntil(() => info.IsDied() || GameManager.main.killCount.Sum() > 0, 2f));
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---------------------------------------------------------------- pickups

    private static void RollOnto(Transform item)
    {
        BallInformation ball = GameManager.main.ballInformation;
        ball.ballMove.GetRigidbody().velocity = Vector3.zero;
        ball.transform.position = item.position + Vector3.up * 0.5f;
        EngineHost.Run(0.2f);
    }

    [Fact]
    public void Pickups_CoinPaysGoldWithTheBuff_SnowflakeHeals_PointsRefill()
    {
        Boot();
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(1f);
        GameItemPoint[] points = UnityEngine.Object.FindObjectsOfType<GameItemPoint>();
        GameItemPoint coinPoint = points.First(p => p.itemType == ItemType.Coin);
        GameItemPoint flakePoint = points.First(p => p.itemType == ItemType.Snowflake);
        Assert.True(coinPoint.obj.activeInHierarchy);

        // With addtiveCoin at 2, one coin must leave gold and the coin label at 20. The coin
        // object must then be inactive on its point.
        BallBuff.main.addtiveCoin = 2f;
        RollOnto(coinPoint.obj.transform);
        Assert.Equal(20, GameSave.main.gold);
        Assert.Equal("20", GameSceneUI.main.coinLabel.text);
        Assert.False(coinPoint.obj.activeInHierarchy);

        BallInformation ball = GameManager.main.ballInformation;
        ball.SetBlood(-50);
        // The little blood bar turns with the blood: half of it left.
        Assert.Equal(270f, PlayerBloodLittleBarCube.main.barCube.localEulerAngles.z, 2);
        RollOnto(flakePoint.obj.transform);
        // The snowflake brings blood from maxiBlood - 50 to maxiBlood - 30, a heal of 20.
        Assert.Equal(ball.maxiBlood - 30, ball.currentBlood);

        // The coin comes back on its point after coinResetTime.
        ball.transform.position = new Vector3(0f, 1f, 0f);
        // After coinResetTime plus half a second, the coin must be active again at its point's
        // exact position.
        EngineHost.Run(GameGrobal.coinResetTime + 0.5f);
        Assert.True(coinPoint.obj.activeInHierarchy);
        Assert.Equal(coinPoint.transform.position, coinPoint.obj.transform.position);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Pickups_TreasureFiresItsSkill_AndItsPointMakesAnotherAfterItsTime()
    {
        Boot();
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(1f);
        // The match puts a treasure on its point from the start.
        GameItemPoint point = UnityEngine.Object.FindObjectsOfType<GameItemPoint>().First(p => p.itemType == ItemType.Treasure);
        Assert.True(point.obj.activeInHierarchy);
        SceneTreasure treasure = point.obj.GetComponent<SceneTreasure>();
        Assert.Equal(ItemType.Treasure, treasure.itemType);
        TreasureType type = treasure.treasureType;
        RollOnto(point.obj.transform);
        // Each treasure type has its own sign that its skill fired. IceRain gets up to three
        // seconds for its item to appear; the others are checked at once.
        switch (type)
        {
            case TreasureType.Invincible: Assert.True(BallState.main.ContainState(BallStateType.Invincible)); break;
            case TreasureType.Sword: Assert.NotNull(UnityEngine.Object.FindObjectOfType<SwordItem>()); break;
            case TreasureType.Freeze: Assert.NotNull(UnityEngine.Object.FindObjectOfType<FreezeItem>()); break;
            case TreasureType.Boom: Assert.NotNull(UnityEngine.Object.FindObjectOfType<Boom>()); break;
            case TreasureType.Missile: Assert.NotNull(UnityEngine.Object.FindObjectOfType<BigMissile>()); break;
            case TreasureType.IceRain: Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<IceRainItem>() != null, 3f)); break;
        }
        GameObject taken = point.obj;
        GameManager.main.ballInformation.transform.position = new Vector3(0f, 1f, -5f);
        // After itemResetTime plus a second, the point's object must be active again, at the
        // point's position.
        EngineHost.Run(GameGrobal.itemResetTime + 1f);
        Assert.True(point.obj.activeInHierarchy);
        Assert.Equal(point.transform.position, point.obj.transform.position);
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---------------------------------------------------------------- score and combo

    [Fact]
    public void ScoreAndCombo_KillsWithinTheWindowChain_TheComboRaisesTheScore_TheChainBreaksAfterTwoSeconds()
    {
        Boot();
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(1f);
        ComboManager combo = UnityEngine.Object.FindObjectOfType<ComboManager>();
        // A local function, so each comparison reads the score at that moment.
        int Score() => GameSceneUI.main.GetCurrentScore();
        // Wave 1 (difficulty x1), combo 1-10: animalScorePoint each.
        combo.ComboPlus(1);
        // The first kill of a chain adds animalScorePoint and leaves the combo panel hidden. The
        // second kill shows it.
        Assert.Equal(GameGrobal.animalScorePoint, Score());
        Assert.False(combo.comboPanel.gameObject.activeSelf);
        combo.ComboPlus(1);
        Assert.True(combo.comboPanel.gameObject.activeSelf);
        // Nine more kills 1.5 s apart, each within the two-second window, bring the chain to 11
        // kills.
        for (int i = 3; i <= 11; i++)
        {
            EngineHost.Run(1.5f);
            combo.ComboPlus(1);
        }
        // The eleventh kill counts x1.1; a kill of two at once (times 2) doubles it.
        Assert.Equal(10 * GameGrobal.animalScorePoint + (int)(GameGrobal.animalScorePoint * 1.1f), Score());
        // Two seconds without a kill end the chain: the next counts x1 again.
        EngineHost.Run(2.5f);
        Assert.False(combo.comboPanel.gameObject.activeSelf);
        int before = Score();
        // After the chain has broken, a kill of 2 counts x1 again, adding 2 × animalScorePoint.
        combo.ComboPlus(2);
        Assert.Equal(before + 2 * GameGrobal.animalScorePoint, Score());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ScoreFormulas_TimeBonus_BossDamageAndBonus_ScaleWithTheWaveDifficulty()
    {
        Boot();
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(1f);
        ScoreManager score = ScoreManager.main;
        // TimeBonus(30) must equal timeScoreRatio × 30 in round 1. Setting currentGameRound to 11
        // doubles it.
        Assert.Equal(GameGrobal.timeScoreRatio * 30, score.TimeBonus(30));
        score.BossDamaged(40);
        Assert.Equal(40, GameSceneUI.main.GetCurrentScore());
        // The score runs on from BossDamaged's 40. BossBonus(500) adds (int)(bossBonusScoreRatio ×
        // 500) on top of it.
        score.BossBonus(500);
        Assert.Equal(40 + (int)(GameGrobal.bossBonusScoreRatio * 500), GameSceneUI.main.GetCurrentScore());
        // From wave 11 every score counts twice.
        GameManager.main.currentGameRound = 11;
        Assert.Equal(GameGrobal.timeScoreRatio * 2 * 30, score.TimeBonus(30));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ComboGetScore_ShowsTheScoreOfAChainPast40_WhenItEnds()
    {
        Boot();
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(1f);
        ComboManager combo = UnityEngine.Object.FindObjectOfType<ComboManager>();
        ComboGetScore shown = UnityEngine.Object.FindObjectOfType<ComboGetScore>();
        // Forty-five kills with no time between them form one chain past 40. The score is read
        // before its display appears.
        for (int i = 0; i < 45; i++)
        {
            combo.ComboPlus(1);
        }
        int gained = GameSceneUI.main.GetCurrentScore();
        Assert.False(shown.container.activeSelf);
        // The display must be hidden at first and appear within three seconds. Showing it must
        // leave the score unchanged.
        Assert.True(RunUntil(() => shown.container.activeSelf, 3f));
        // Showing the chain's score adds nothing more to the score.
        Assert.Equal(gained, GameSceneUI.main.GetCurrentScore());
        EngineHost.Run(3f);
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---------------------------------------------------------------- rules: time scale stack, cooldown, wave progression

    [Fact]
    public void TimeScaleStack_TheLatestPushRules_PopsGoBackInOrder_AndTheClockFollows()
    {
        Boot();
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(5f);
        GameManager gm = GameManager.main;
        // Pushes stack up: 0.5, then 0.1. The latest push sets both fbTimeScale and ballTimeScale
        // to 0.1. A pop returns to 0.5.
        gm.PushTimeScale(0.5f);
        gm.PushTimeScale(0.1f);
        Assert.Equal(0.1f, gm.fbTimeScale);
        Assert.Equal(0.1f, gm.ballTimeScale);
        gm.PopTimeScale();
        Assert.Equal(0.5f, gm.fbTimeScale);
        // Scene only: the ball keeps its own.
        gm.PushTimeScale(0.2f, false);
        Assert.Equal(0.2f, gm.fbTimeScale);
        Assert.Equal(0.5f, gm.ballTimeScale);
        gm.PopTimeScale(false);
        gm.PopTimeScale();
        Assert.Equal(1f, gm.fbTimeScale);
        Assert.Equal(1f, gm.ballTimeScale);
        // A pop on an empty stack leaves the default.
        gm.PopTimeScale();
        Assert.Equal(1f, gm.fbTimeScale);

        // The round's clock runs at the scene's scale: ten seconds at 0.5 take one clock second per two.
        float left = gm.GameRemineTime();
        gm.PushTimeScale(0.5f);
        EngineHost.Run(10f);
        // Ten host seconds at a scene scale of 0.5 should take about five seconds off the round's
        // clock. A range of 4 to 6 is accepted.
        Assert.InRange(left - gm.GameRemineTime(), 4f, 6f);
        gm.PopTimeScale();
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SkillCooldown_AfterUse_TheButtonsWaitTheSkillsEndAndTheirCoolingTime_ThenAreUseableAgain()
    {
        Boot(0, new[] { 1, 0, 0, 1, 0, 0 });
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(4f + GameGrobal.createSkillInterval + 0.5f);
        BallSkillButton Button(string skill) => BallSkillManager.main.ballSkillsScript.First(b => b.icon.sprite.name == "Skill " + skill);
        BallSkillButton invincible = Button("Skill_Invincible");
        Assert.True(invincible.buttonUseable);
        // The animals must not end the ball's game meanwhile.
        BallState.main.AddState(BallStateType.CantBeenAttack);
        // A second finger holds the boom button while another fires the invincible skill, then lets go.
        BallSkillButton held = Button("Skill_Boom");
        // Pointer id 1 stands for a second finger. Holding the boom button with it must not stop
        // the invincible click from firing and putting every button into cooldown.
        UnityEngine.EventSystems.PointerEventData finger = new UnityEngine.EventSystems.PointerEventData(null) { pointerId = 1, eligibleForClick = true };
        held.OnPointerDown(finger);
        invincible.OnClick();
        Assert.True(BallState.main.ContainState(BallStateType.Invincible));
        // Both buttons wait while the skill lasts (invincibleTime) …
        Assert.All(BallSkillManager.main.ballSkillsScript, b => Assert.False(b.buttonUseable));
        held.OnPointerUp(finger);
        // After invincibleTime plus 0.1 s, the Invincible state has ended, yet every button must
        // still be unusable.
        EngineHost.Run(GameGrobal.invincibleTime + 0.1f);
        Assert.False(BallState.main.ContainState(BallStateType.Invincible));
        Assert.All(BallSkillManager.main.ballSkillsScript, b => Assert.False(b.buttonUseable));
        // … then cool for createSkillInterval, and both are useable again.
        EngineHost.Run(GameGrobal.createSkillInterval / 2f);
        Assert.All(BallSkillManager.main.ballSkillsScript, b => Assert.False(b.buttonUseable));
        EngineHost.Run(GameGrobal.createSkillInterval / 2f + 0.5f);
        Assert.All(BallSkillManager.main.ballSkillsScript, b => Assert.True(b.buttonUseable));
        Assert.True(Button("Skill_Boom").buttonUseable);
        // That button takes a tap of the first finger again: its skill fires, and the buttons cool once more.
        finger.pointerId = 0;
        held.OnPointerDown(finger);
        held.OnPointerUp(finger);
        Assert.False(held.buttonUseable);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Data_GivesItsTables_AndUnloadsTheSkinBundlesWhileOneStillLoads()
    {
        Boot();
        // GetData asked for the Skill type must return the very list instance that Boot stored in
        // skillsList.
        Assert.Same(Data.main.skillsList, Data.main.GetData<List<Skill>>(typeof(Skill)));
        // What LoadAnimalSkinBundle and LoadBallSkinBundle leave while their download runs.
        Data.main.animalSkinsBundlesStates[1] = BUNDLE_STATE.LOADING;
        Data.main.ballSkinsBundlesStates[1] = BUNDLE_STATE.LOADING;
        Data.main.UnloadAnimalSkinsBundles();
        Data.main.UnloadBallSkinsBundles();
        Assert.Equal(BUNDLE_STATE.LOADING, Data.main.ballSkinsBundlesStates[1]);
    }

    [Fact]
    public void WaveProgression_RoundsFollowTheRoundTable_HpAndSpeedScaleWithTheRound()
    {
        Boot();
        // Round index 1 gets blood x2 and speed x1.5. A penguin of 10 blood and speed "4" in wave
        // 2 must then have 20 blood and speed 6.
        Data.main.roundInfos[1].info.hpCoefficient = 2f;
        Data.main.roundInfos[1].info.speedCoefficient = 1.5f;
        LoadBattle();
        GameStartShow.main.Skip();
        GameManager gm = GameManager.main;
        // The first play's first wave is the first round of its difficulty.
        Assert.True(RunUntil(() => GameData.main.enemyList.Count == 5, 8f));
        Assert.Equal(1, gm.currentGameRound);
        foreach (GameObject e in GameData.main.enemyList.ToList())
        {
            Kill(e);
        }
        // The second wave: on the first play again the first round of its difficulty, with the second round's
        // coefficients: blood x2, speed x1.5.
        Assert.True(RunUntil(() => gm.currentGameRound == 2 && GameData.main.enemyList.Count == 5, 30f));
        Assert.Equal(3, Enemies("Chicken").Count);
        Assert.Equal(2, Enemies("Penguin").Count);
        EnemyInfo penguin = Enemies("Penguin")[0].GetComponent<EnemyInformation>().enemyInfo;
        Assert.Equal(20, penguin.maxiBlood);
        // The speed string is parsed with the current culture, which this test does not change.
        Assert.Equal(6f, float.Parse(penguin.moveSpeed));
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---------------------------------------------------------------- slide control and in-match settings

    [Fact]
    public void Slide_TouchRightOfTheBall_PushesItRight_AndTheCameraFollows()
    {
        Boot();
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(1f);
        // Switching to the slide control and enabling control must show the slider and hide the
        // pad.
        GameSetting.main.SelectControlType((int)ControlType.Silde);
        GameSetting.main.SetControlEnable(true);
        Assert.True(GameSetting.main.sildeControlScript.sliderActive.gameObject.activeSelf);
        Assert.False(GameSetting.main.padControlScript.padActive.gameObject.activeSelf);
        Vector3 start = GameManager.main.ballInformation.GetPosition();
        // The touch point is the screen position of a ground spot 5 units to the ball's right and
        // one unit lower, as seen by Camera.main.
        Vector3 finger = Camera.main.WorldToScreenPoint(start + new Vector3(5f, -1f, 0f));
        // The command's coordinates are written by string concatenation of floats, in the current
        // culture's format. The touch goes down, is held for one second with "wait 1", then goes
        // up at the same point.
        StringWriterCommand("touch SnowBallSildeActive down " + finger.x + " " + finger.y);
        StringWriterCommand("wait 1");
        StringWriterCommand("touch SnowBallSildeActive up " + finger.x + " " + finger.y);
        Vector3 ball = GameManager.main.ballInformation.GetPosition();
        Vector3 moved = ball - start;
        Assert.True(moved.x > 2f, "moved " + moved);
        Assert.True(Mathf.Abs(moved.z) < 0.5f);
        // On the ground all along; FollowBall is on it and the camera rig closing in.
        Assert.Equal(1f, ball.y, 2);
        Assert.Equal(ball, FollowBall.main.transform.position);
        Assert.True(GameCamera.main.cameraParent.position.x > moved.x / 2f);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// Runs one host command and discards whatever it writes.
    /// </summary>
    private static void StringWriterCommand(string command)
    {
        Commands.Execute(command, new System.IO.StringWriter());
    }

    [Fact]
    public void Settings_SwitchMusicSoundShakeAndControl_ReloadRestartsTheMatch()
    {
        Boot();
        LoadBattle();
        GameStartShow.main.Skip();
        EngineHost.Run(1f);
        GameSetting setting = GameSetting.main;
        GameSceneUI.main.Setting();
        // The player taps each toggle off: the toggle's own listener stores the switch.
        foreach (string toggle in new[] { "musicToggle", "effectToggle", "shakeToggle" })
        {
            StringWriterCommand("touch Toggle@" + toggle + " down 0 0");
            StringWriterCommand("touch Toggle@" + toggle + " up 0 0");
        }
        Assert.False(SoundManager.main.GetBGMEnabled());
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(1, GameSave.main.shake);
        // Selecting the slide control stores its value under "ControlType". It also switches the
        // two icons' sprites to "Silde 1" and "Pad 0".
        setting.SelectControlType((int)ControlType.Silde);
        Assert.Equal(ControlType.Silde, setting.controlType);
        Assert.Equal((int)ControlType.Silde, PlayerPrefs.GetInt("ControlType"));
        Assert.Equal("Silde 1", setting.sildeControl.sprite.name);
        Assert.Equal("Pad 0", setting.padControl.sprite.name);

        GameManager before = GameManager.main;
        // Half a second after ReloadScene, "Demo 2" must be active again with a different
        // GameManager instance, Time.timeScale at 1, and the round at 1 or less.
        setting.ReloadScene();
        EngineHost.Run(0.5f);
        Assert.Equal("Demo 2", EngineHost.ActiveScene);
        Assert.NotSame(before, GameManager.main);
        Assert.Equal(1f, Time.timeScale);
        // The match starts again from its first wave.
        Assert.True(GameManager.main.currentGameRound <= 1);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Settings_BackMenu_FromTheStart_SavesAndGoesBackToMain()
    {
        // ToBattle gives a play session already in the battle. The using block disposes it at the
        // end of the test, even if an assertion fails.
        using (PlayPath play = PlayPath.ToBattle())
        {
            play.Do("wait 2");
            play.Do("click GameSceneUI.Setting");
            Assert.Equal(0f, Time.timeScale);
            // The number of recorded actions is noted before going back. It must have grown by the
            // end.
            int saves = play.Actions.Count;
            play.Do("click GameSetting.BackMenu");
            // The return to "Main" may take up to 20 seconds and counts only once a MainScene
            // object exists.
            Assert.True(RunUntil(() => play.Scene == "Main" && UnityEngine.Object.FindObjectOfType<MainScene>() != null, 20f));
            Assert.Equal(1f, Time.timeScale);
            // The battle's lights found shadows affordable: the menu's settings now offer the shadow switch.
            play.Do("click OptionsManager.Select -1");
            Assert.True(MainSetting.main.shadowToggle.gameObject.activeSelf);
            Assert.True(play.Actions.Count > saves);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // ---------------------------------------------------------------- faults met in the match's flow, camera and skills

    [Fact]
    public void Clock_TheRoundRunsOut_EndsTheGame_ThoughSlowFramesSkipItsLastSecond()
    {
        Boot();
        // A four-second round, run in frames of 0.25 s. The existing comment's 1.25 s is five
        // frames past the clock's last whole second.
        Data.main.roundDetailingInfos[0].info.roundTime = 4;
        LoadBattle();
        GameStartShow.main.Skip();
        BallState.main.AddState(BallStateType.CantBeenAttack);
        // Frames of a quarter second: the clock shows 3, 2, 1, then 1.25 s later it would show -1.
        EngineHost.Run(10f, 0.25f);
        // The remaining time must read exactly 0, not a negative value, and the result container
        // must be shown.
        Assert.Equal(0f, GameManager.main.GameRemineTime());
        Assert.True(GameResult.main.container.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Wave_CompletedWhileItsAnimalsStillCome_NoMoreComeAfterIt()
    {
        Boot();
        // The target asks for one animal of type 0 while the round sends 30. Killing the first one
        // completes the wave at once.
        Data.main.roundDetailingInfos[0].info.roundTarget = "0,1";
        Data.main.roundDetailingInfos[0].info.roundEnemyInfo = "0,30,0";
        LoadBattle();
        GameStartShow.main.Skip();
        Assert.True(RunUntil(() => GameData.main.enemyList.Count > 0, 5f));
        Kill(GameData.main.enemyList[0]);
        Assert.True(GameManager.main.IsQuestComplete());
        EngineHost.Run(3f);
        // Three seconds after the wave is complete, no enemies may be left in the list.
        Assert.Empty(GameData.main.enemyList);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Theory]
    [InlineData(EnemyType.Chicken)]
    [InlineData(EnemyType.Elephant)]
    public void EnemySpeeds_ReadAlike_WhereTheDeviceWritesDecimalCommas(EnemyType type)
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The de-DE culture writes decimals with a comma. CurrentCulture is changed for the
        // current thread, so the finally block puts the saved culture back.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            if (type == EnemyType.Elephant) BootBossWave(type); else BootWaveOf(type);
            // The speed string is edited after LoadBattle but before any enemy exists. RunUntil
            // then waits for one to be created. The elephant's "2.5,5" and the chicken's "2.5"
            // must both give an original speed of 2.5.
            Data.main.enemyInfos[(int)type].info.moveSpeed = type == EnemyType.Elephant ? "2.5,5" : "2.5";
            Assert.True(RunUntil(() => GameData.main.enemyList.Concat(GameData.main.bossList).Any(), 8f));
            EnemyInformation enemy = GameData.main.enemyList.Concat(GameData.main.bossList).First().GetComponent<EnemyInformation>();
            Assert.Equal(2.5f, enemy.MoveScript().GetOriginalSpeed());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void BossShow_TheCameraMovesOn_WhileTheSettingsHoldTheMatch()
    {
        BootBossWave(EnemyType.Elephant);
        Assert.True(RunUntil(() => GameData.main.bossList.Count > 0, 5f));
        // Opening the settings during the boss's arrival must not stop the camera. In half a
        // second it must move more than 0.1 units.
        GameSceneUI.main.Setting();
        Vector3 before = GameCamera.main.GetCamera().position;
        EngineHost.Run(0.5f);
        Assert.True(Vector3.Distance(before, GameCamera.main.GetCamera().position) > 0.1f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Theory]
    [InlineData(SkillType.Skill_Freeze, 0.3f)]
    [InlineData(SkillType.Skill_IceRain, 0.3f)]
    [InlineData(SkillType.Skill_Sword, 0.1f)]
    public void SlowingSkill_TheMatchEndsInItsFirstSecond_TheSlowMotionEndsWithIt(SkillType skill, float seconds)
    {
        // A short moment after the skill is fired (0.3 s or 0.1 s), the scene scale must be 0.1.
        // GameOver(true) must then bring it straight back to 1.
        SkillButton(skill).OnClick();
        EngineHost.Run(seconds);
        Assert.Equal(0.1f, GameManager.main.fbTimeScale);
        GameSceneUI.main.GameOver(true);
        Assert.Equal(1f, GameManager.main.fbTimeScale);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SwordSkill_PausedWhileTheSwordsRise_GoesOnWhenResumed()
    {
        SkillButton(SkillType.Skill_Sword).OnClick();
        BallState.main.AddState(BallStateType.CantBeenAttack);
        // The revive offer pauses the match's time events.
        GameManager.main.Pause(true);
        EngineHost.Run(0.5f);
        GameManager.main.Pause(false);
        Assert.True(RunUntil(() => GameManager.main.fbTimeScale == 1f, 2f));
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// Like BootBossWave without any table changes: boot with the skin, load the battle, skip the
    /// intro.
    /// </summary>
    private static void BootSkin(BallSkillType skin)
    {
        Boot((int)skin);
        LoadBattle();
        GameStartShow.main.Skip();
    }

    [Fact]
    public void IceSkin_LaunchedAgainWhileFiring_KeepsOneStreamOfBullets()
    {
        BootSkin(BallSkillType.Ice);
        // The skill is launched a second time one second into the first launch.
        BallSkillManager.main.ActiveBallSkill();
        EngineHost.Run(1f);
        BallSkillManager.main.ActiveBallSkill();
        EngineHost.Run(2.5f);
        // A bullet a third of a second, each for two seconds.
        Assert.InRange(UnityEngine.Object.FindObjectsOfType<IceBullet>().Length, 5, 7);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ThunderSkin_WithNoAnimalOrBossOnTheField_Waits(bool bossWave)
    {
        if (bossWave) BootBossWave(EnemyType.Elephant, (int)BallSkillType.Thunderbolt);
        else BootSkin(BallSkillType.Thunderbolt);
        // Right after Skip no animal or boss has arrived yet, so the skill is fired with both
        // lists empty.
        Assert.Empty(GameData.main.enemyList.Concat(GameData.main.bossList));
        BallSkillManager.main.ActiveBallSkill();
        EngineHost.Run(1f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PoliceSkin_ItsSkillShootsItsWholeQuota()
    {
        // polickKillNb is a static field and would carry over to later tests, so its value is
        // saved here and restored in the finally block.
        int quota = GameGrobal.polickKillNb;
        GameGrobal.polickKillNb = 2;
        try
        {
            Boot((int)BallSkillType.Police);
            Data.main.roundDetailingInfos[0].info.roundTarget = "0,10";
            Data.main.roundDetailingInfos[0].info.roundEnemyInfo = "0,10,0";
            LoadBattle();
            GameStartShow.main.Skip();
            // Ten animals of type 0 are placed 3 units from the ball along x and z, within the
            // skill's reach.
            Assert.True(RunUntil(() => GameData.main.enemyList.Count == 10, 8f));
            BallState.main.AddState(BallStateType.CantBeenAttack);
            Vector3 ball = GameManager.main.ballInformation.GetPosition();
            foreach (GameObject e in GameData.main.enemyList)
            {
                e.transform.position = new Vector3(ball.x + 3f, 0f, ball.z + 3f);
            }
            BallSkillManager.main.ActiveBallSkill();
            EngineHost.Run(0.5f);
            // Kills are counted half a second after the skill, during its slow motion. Three
            // seconds later exactly two more must have been recorded, the quota set above.
            int kills = GameManager.main.killCount.Sum();
            // 1.5 s of slow motion, then the shots.
            EngineHost.Run(3f);
            Assert.Equal(kills + 2, GameManager.main.killCount.Sum());
            Assert.Empty(EngineHost.Exceptions);
        }
        finally
        {
            GameGrobal.polickKillNb = quota;
        }
    }

    [Fact]
    public void MultipleTornadoSkin_BackFromThePoolAfterASlowedEnd_RunsAtItsOwnSpeed()
    {
        BootSkin(BallSkillType.MultipleBallTornado);
        BallState.main.AddState(BallStateType.CantBeenAttack);
        BallSkillManager.main.ActiveBallSkill();
        EngineHost.Run(0.5f);
        // The agent's speed is read from the first tornado, at normal time scale.
        float speed = UnityEngine.Object.FindObjectOfType<MultipleTornado>().GetComponent<NavMeshAgent>().speed;
        // At half speed the skill lasts twice its time.
        GameManager.main.PushTimeScale(0.5f);
        // At a scale of 0.5, twice multipleTornadoTime plus three seconds must be enough for every
        // tornado to end and leave the scene.
        EngineHost.Run(2f * GameGrobal.multipleTornadoTime + 3f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<MultipleTornado>());
        GameManager.main.PopTimeScale();
        BallSkillManager.main.ActiveBallSkill();
        EngineHost.Run(0.5f);
        // After the pop and a new launch, every tornado must run at the speed read at the start,
        // not at the slowed speed.
        Assert.All(UnityEngine.Object.FindObjectsOfType<MultipleTornado>(), t => Assert.Equal(speed, t.GetComponent<NavMeshAgent>().speed));
        Assert.Empty(EngineHost.Exceptions);
    }
}
