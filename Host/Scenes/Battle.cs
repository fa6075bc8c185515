// The battle scenes: "Demo 2" (the match) and "Guide" (the same arena in GameManager's guide branch), with the values the
// inspector would have set.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Both scene names build the same arena through BuildBattle. The flag only changes the
        /// item ring's layout and whether the guide's panels and exit button are added at the end.
        /// </summary>
        static partial void RegisterBattle()
        {
            Kit.Scene("Demo 2", () => BuildBattle(false));
            Kit.Scene("Guide", () => BuildBattle(true));
        }

        // Runs an action in Awake, before any Start: for values that the scene keeps empty after the editor's fill.
        public sealed class SceneFixup : MonoBehaviour
        {
            /// <summary>
            /// The action Awake runs; when nothing is assigned, Awake does nothing.
            /// </summary>
            public Action fix;

            void Awake()
            {
                // Every Awake in a scene runs before any Start, so a field cleared here is already
                // empty when its own component's Start reads it.
                fix?.Invoke();
            }
        }

        /// <summary>
        /// Builds every object in one pass: camera rig, ball follower, lights, arena, GameManager,
        /// HUD, controls, skills, intro, and game over. Each component's fields are wired right
        /// after its object is made, so later steps can read the fields earlier steps set, such as
        /// manager, ui, setting and canvas.
        /// </summary>
        private static void BuildBattle(bool guide)
        {
            // The static flag is set before anything else is built, and the same flag argument
            // then picks the guide's item ring and its extra panels.
            GameGrobal.isGuide = guide;

            // ------------------------------------------------------------ camera rig
            GameObject cameraRoot = Kit.Make("Camera Manager", null, typeof(GameCamera));
            // The rig nests root, parent, pivot and camera, so GameCamera can move the parent
            // while the pivot and camera keep their own local offsets.
            Transform cameraParent = Kit.Make("Camera Parent", cameraRoot.transform).transform;
            Transform pivot = Kit.Make("Camera Pivot", cameraParent).transform;
            GameObject mainCamera = Kit.Make("Main Camera", pivot, typeof(Camera), typeof(CameraShake), typeof(Xray));
            // The "MainCamera" tag is what makes Camera.main find this camera.
            mainCamera.tag = "MainCamera";
            cameraRoot.GetComponent<GameCamera>().cameraParent = cameraParent;

            // The follower's root is made empty; the FollowBall object made on the next line
            // becomes its first child, which GetChild(0) picks up here and again when the skin
            // skills are built.
            GameObject follow = Kit.Make("Ball Follow", null);
            Kit.Make("FollowBall", follow.transform, typeof(FollowBall));
            // The ball's little blood bar goes with the ball.
            PlayerBloodLittleBarCube bloodBar = Kit.Add<PlayerBloodLittleBarCube>("Player Blood Little Bar", follow.transform.GetChild(0));
            // The bar cube is a child of the blood bar, so it moves with the ball's follower.
            bloodBar.barCube = Kit.Make("Bar Cube", bloodBar.transform).transform;

            // The lights: OnOffShadows keeps the one that the device's frame rate affords.
            OnOffShadows shadows = Kit.Add<OnOffShadows>("Lights", null);
            shadows.shadowLight = Kit.Make("Shadow Light", shadows.transform);
            // Both lights start inactive so neither is lit before OnOffShadows picks one.
            shadows.shadowLight.SetActive(false);
            shadows.noShadowLight = Kit.Make("No Shadow Light", shadows.transform);
            shadows.noShadowLight.SetActive(false);

            // The arena's floor: what falling skills hit (the engine's ground plane carries no tag), and the walkable ground
            // whose border is the animals' edge.
            GameObject road = Kit.Make("Road", null, typeof(BoxCollider));
            // The floor is a trigger, so it reports contacts with the "Road" tag without stopping
            // anything. The ball and animals are held in by the walls below, not by this collider.
            road.tag = "Road";
            BoxCollider floor = road.GetComponent<BoxCollider>();
            floor.isTrigger = true;
            // With size 80 and a centre 0.5 below the object, the box spans x and z from -40 to 40
            // and y from -1 to 0, so its top face is the y=0 plane.
            floor.size = new Vector3(80f, 1f, 80f);
            floor.center = new Vector3(0f, -0.5f, 0f);
            // Solid walls tagged "Wall" close the floor's border: they end the hedgehog's dash and keep the ball in the arena.
            for (int i = 0; i < 4; i++)
            {
                BoxCollider wall = Kit.Make("Wall " + i, null, typeof(BoxCollider)).GetComponent<BoxCollider>();
                wall.tag = "Wall";
                // Walls 0 and 1 are thin in x and walls 2 and 3 are thin in z. Their 84 length
                // reaches past the 80 floor, so the corners overlap instead of leaving gaps.
                wall.size = i < 2 ? new Vector3(2f, 10f, 84f) : new Vector3(84f, 10f, 2f);
                // Even indexes go to +41 and odd to -41. A 2-wide wall at 41 spans 40 to 42, so
                // its inner face meets the floor's edge at 40.
                float side = i % 2 == 0 ? 41f : -41f;
                // With y 5 and height 10, each wall spans y 0 to 10, starting at the floor's top
                // face. Wall 0 sits at x 41, wall 1 at x -41, wall 2 at z 41 and wall 3 at z -41.
                wall.transform.position = i < 2 ? new Vector3(side, 5f, 0f) : new Vector3(0f, 5f, side);
            }

            // ------------------------------------------------------------ game manager and its helpers
            GameObject gm = Kit.Make("GameManager", null, typeof(GameManager), typeof(GameData), typeof(GamePoolManager), typeof(ScoreManager),
                typeof(cn.sharesdk.unity3d.ShareSDK));
            // GameData, GamePoolManager, ScoreManager and ShareSDK share this object with
            // GameManager, so GetComponent on gm finds them, as the score panel step below does.
            GameManager manager = gm.GetComponent<GameManager>();
            manager.loadResourceType = LoadResourceType.Resources;
            manager.nextRoundType = CreateNextRoundType.Time;
            // Round and wave settings: up to 100 rounds, and 10 kills asked of each round.
            manager.maxiGameRound = 100;
            manager.roundNeedDestroyNb = 10;
            manager.ballPosition = Kit.Make("Ball Position", null).transform;
            // The ball's start point sits 1 above the floor's top face at the arena's middle.
            manager.ballPosition.position = new Vector3(0f, 1f, 0f);
            manager.bossCreatePosition = Kit.Make("Boss Create Position", null).transform;
            // Bosses appear 20 along z, halfway from the middle to the z=40 edge.
            manager.bossCreatePosition.position = new Vector3(0f, 0f, 20f);
            manager.ballProjector = Kit.Add<Projector>("Ball Projector", null);
            manager.ballInvincibleParticle = Kit.Make("Ball Invincible Particle", null, typeof(ParticleSystem));

            // Items lie on points in a ring around the middle of the arena.
            Transform itemPanel = Kit.Make("Random Item Panel", null).transform;
            manager.randomItemPanel = itemPanel;
            // The default ring holds six points: three coins, two treasures and one snowflake, in
            // ring order from angle 0.
            ItemType[] itemTypes = { ItemType.Coin, ItemType.Coin, ItemType.Snowflake, ItemType.Treasure, ItemType.Coin, ItemType.Treasure };
            if (guide)
            {
                // Each of the guide's two coin stages counts sixteen coins, and its coins do not come back.
                itemTypes = new ItemType[16];
                Array.Fill(itemTypes, ItemType.Coin);
            }
            for (int i = 0; i < itemTypes.Length; i++)
            {
                GameItemPoint point = Kit.Add<GameItemPoint>("Item Point " + i, itemPanel);
                // Points are spread evenly by index. With six items the step is 60 degrees; with
                // the guide's sixteen it is 22.5 degrees.
                float angle = i * Mathf.PI * 2f / itemTypes.Length;
                // On a radius of 10, point 0 lies at (10, 0.5, 0). With six items, point 1 lies at
                // about (5, 0.5, 8.66). The height of 0.5 lifts every item half a unit above the
                // floor.
                point.transform.position = new Vector3(Mathf.Cos(angle) * 10f, 0.5f, Mathf.Sin(angle) * 10f);
                point.itemType = itemTypes[i];
                point.itemMoveType = ITEM_IDLE_TYPE.FIXED;
                // A fixed item does not move, so it gets an empty path, with a time of 1 kept only
                // so the field is not null.
                point.itemMovePathInfo = new GameItemPoint.ItemMovePathInfo { pathPoint = new Transform[0], needTime = 1f };
            }

            // Enemies come out around four points at the arena's edge.
            GameEnemy gameEnemy = Kit.Add<GameEnemy>("GameEnemy", null);
            gameEnemy.createEnemyParent = Kit.Make("Create Enemy Parent", gameEnemy.transform).transform;
            // Each corner is 20 from the middle on both axes, halfway to the walls.
            Vector3[] corners = { new Vector3(-20f, 0f, 20f), new Vector3(20f, 0f, 20f), new Vector3(-20f, 0f, -20f), new Vector3(20f, 0f, -20f) };
            for (int i = 0; i < corners.Length; i++)
            {
                // The points are placed only by being children of createEnemyParent; their index
                // order follows the corners array.
                Kit.Make("Create Point " + i, gameEnemy.createEnemyParent).transform.position = corners[i];
            }
            // The random point panel is made empty here; nothing under it is built in this method.
            gameEnemy.randomPointPanel = Kit.Make("Random Point Panel", gameEnemy.transform).transform;

            // ------------------------------------------------------------ the HUD
            // The HUD's scripts sit outside the canvas that the intro hides (a hidden object is not found by its singleton).
            GameObject uiRoot = Kit.Make("Game UI", null, typeof(GameSceneUI));
            // The canvas gets a RectTransform at creation, since every HUD child below is laid out
            // as a RectTransform.
            GameObject canvas = Kit.Make("Game Canvas", null, typeof(RectTransform), typeof(Canvas));
            GameSceneUI ui = uiRoot.GetComponent<GameSceneUI>();
            ui.coinPanel = Kit.Make("Coin Panel", canvas.transform, typeof(RectTransform)).transform;
            // The coin panel gets a one-second "Coin Plus" clip with no events.
            Animation.RegisterClip(ui.coinPanel.gameObject, "Coin Plus", 1f, false);
            // Three digit images show the round tip. The digit sprites are ten blank sprites,
            // indexed by digit value.
            ui.roundTipIMGNumbers = Images("Round Tip Number", canvas.transform, 3);
            ui.roundTipNumberSprites = Kit.BlankSprites("Round Tip Number", 10);
            ui.scoreNumberSprites = Kit.BlankSprites("Score Number", 10);
            ui.levelProgressBar = Images("Level Progress", canvas.transform, 3);
            // Three round number panels, indexed 0 to 2 in creation order.
            ui.roundNumberPanel = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                ui.roundNumberPanel[i] = Kit.Make("Round Number Panel " + i, canvas.transform, typeof(RectTransform)).transform;
            }
            ui.settingPanel = Kit.Make("Setting Panel", canvas.transform, typeof(RectTransform));
            // The setting and revive panels start hidden; their own code shows them.
            ui.settingPanel.SetActive(false);
            ui.revivePanel = Kit.Make("Revive Panel", canvas.transform, typeof(RectTransform));
            ui.revivePanel.SetActive(false);
            ui.reviveTitleLabel = Kit.Label("Revive Title", ui.revivePanel.transform, "");
            // Confirm shows the cost in diamonds; Cancel carries its label.
            Button reviveConfirm = Kit.Add<Button>("Revive Confirm", ui.revivePanel.transform);
            reviveConfirm.onClick.AddListener(ui.ReviveConfirm);
            Button reviveCancel = Kit.Add<Button>("Revive Cancel", ui.revivePanel.transform);
            reviveCancel.onClick.AddListener(ui.ReviveCancel);
            // The labels are created under their buttons after the listeners are added; each label
            // is a child of the button it names.
            ui.reviveCancel = Kit.Label("Revive Cancel Label", reviveCancel.transform, "");
            ui.reviveCostLabel = Kit.Label("Revive Cost", reviveConfirm.transform, "");
            ui.scoreLabel = Kit.Label("Score", canvas.transform, "0");
            ui.coinLabel = Kit.Label("Coin", ui.coinPanel, "0");

            GameObject scorePanel = Kit.Make("Score Panel", canvas.transform, typeof(RectTransform));
            Animation.RegisterClip(scorePanel, "Score Plus", 0.5f, false);
            // The score panel is handed to the ScoreManager on the GameManager object, not to
            // GameSceneUI.
            gm.GetComponent<ScoreManager>().scorePanel = scorePanel;

            // The clock: four flip boards, minutes then seconds.
            Transform clock = Kit.Make("Clock", canvas.transform, typeof(RectTransform)).transform;
            // The array's index order is the boards' order: two minute digits, then two second
            // digits.
            manager.scoreBoards = new ScoreBoard[4];
            for (int i = 0; i < 4; i++)
            {
                ScoreBoard board = Kit.Make("Score Board " + i, clock, typeof(RectTransform), typeof(ScoreBoard)).GetComponent<ScoreBoard>();
                // Each board's two back labels start at "0", so the clock shows zeros before the
                // first tick.
                board.backUp = Kit.Label("Back Up", board.transform, "0");
                board.backDown = Kit.Label("Back Down", board.transform, "0");
                board.frontBoardPanel = Kit.Make("Front Board Panel", board.transform, typeof(RectTransform)).transform;
                manager.scoreBoards[i] = board;
            }
            manager.timerTipPanel = Kit.Make("Timer Tip Panel", canvas.transform, typeof(RectTransform)).transform;
            manager.timeToScoreFlyPosition = Kit.Make("Time To Score Fly Position", canvas.transform, typeof(RectTransform)).transform;

            // Wave targets: three kill targets, then two boss blood bars.
            ui.targetInfoPanel = Kit.Make("Target Info Panel", canvas.transform, typeof(RectTransform)).transform;
            ui.bossInfoPanel = Kit.Make("Boss Info Panel", canvas.transform, typeof(RectTransform)).transform;
            // The wave info's target list is filled by the loop below; its entries 0 to 4 match
            // the loop's index.
            manager.waveInfo = new GameManager.GameWaveInfo();
            for (int i = 0; i < 5; i++)
            {
                WaveTarget target;
                // Indexes 0 to 2 become kill targets under the target panel, and 3 and 4 become
                // boss bars under the boss panel.
                if (i < 3)
                {
                    GameObject item = Kit.Make("Wave Target " + i, ui.targetInfoPanel, typeof(RectTransform), typeof(WaveTargetItem));
                    WaveTargetItem wti = item.GetComponent<WaveTargetItem>();
                    // Each kill target stores its own index, which also names its clip, "Wave Tip
                    // Out 0" to "Wave Tip Out 2".
                    wti.index = i;
                    wti.nbLabel = Kit.Label("Nb", item.transform, "");
                    wti.completeLabel = Kit.Label("Complete", item.transform, "OK");
                    Animation.RegisterClip(item, "Wave Tip In", 0.3f, false);
                    // The out clip lasts 0.5 seconds and calls OutAnimationOver at its last
                    // moment, 0.5.
                    Animation.RegisterClip(item, "Wave Tip Out " + i, 0.5f, false, (0.5f, "OutAnimationOver"));
                    target = wti;
                }
                else
                {
                    // Subtracting 3 names the boss bars "Boss Target 0" and "Boss Target 1".
                    GameObject bar = Kit.Make("Boss Target " + (i - 3), ui.bossInfoPanel, typeof(RectTransform), typeof(WaveTargetBoss));
                    WaveTargetBoss wtb = bar.GetComponent<WaveTargetBoss>();
                    wtb.bloodImg = Kit.Add<Image>("Blood", bar.transform);
                    wtb.markICON = Kit.Add<Image>("Mark", bar.transform);
                    wtb.mainICON = Kit.Add<Image>("Main", bar.transform);
                    target = wtb;
                }
                // Every target starts hidden whatever its kind; the list entry only wraps it in a
                // GameWaveTargetInfo.
                target.gameObject.SetActive(false);
                manager.waveInfo.targetInfos.Add(new GameManager.GameWaveTargetInfo { targetItem = target });
            }

            // Combo and the large-combo score.
            GameObject combo = Kit.Make("Combo", uiRoot.transform, typeof(ComboManager));
            Animation.RegisterClip(combo, "Combo Plus", 0.3f, false);
            ComboManager comboManager = combo.GetComponent<ComboManager>();
            comboManager.comboPanel = Kit.Make("Combo Panel", combo.transform, typeof(RectTransform)).transform;
            comboManager.comboPanel.gameObject.SetActive(false);
            comboManager.numbers = Images("Combo Number", comboManager.comboPanel, 3);
            // Four combo levels get one blank sprite each for the combo's picture.
            comboManager.comboSprites = Kit.BlankSprites("Combo", 4);
            // Each of the four levels gets its own set of ten digit sprites, so numberSpriteList
            // index 0 to 3 matches the combo sprites' order.
            for (int level = 0; level < 4; level++)
            {
                ComboManager.Sprites digits = new ComboManager.Sprites();
                digits.sprites.AddRange(Kit.BlankSprites("Combo Digit " + level, 10));
                comboManager.numberSpriteList.Add(digits);
            }
            GameObject comboScore = Kit.Make("Combo Get Score", uiRoot.transform, typeof(ComboGetScore));
            // The large-combo panel: a particle burst, the fade, then it hides itself.
            Animation.RegisterClip(comboScore, "Combo Get Score", 2f, false, (0.2f, "Particle"), (1.5f, "Fade"), (2f, "Disable"));
            comboScore.GetComponent<ComboGetScore>().numbers = Kit.BlankSprites("Combo Score Digit", 10);
            comboScore.GetComponent<ComboGetScore>().fadeIMG = Images("Fade", comboScore.transform, 1);
            // Hidden until a large combo ends.
            comboScore.GetComponent<ComboGetScore>().container = Kit.Make("Combo Score Container", canvas.transform, typeof(RectTransform));
            comboScore.GetComponent<ComboGetScore>().scorePanel = Kit.Make("Combo Score Panel", comboScore.GetComponent<ComboGetScore>().container.transform, typeof(RectTransform)).GetComponent<RectTransform>();
            // The container is hidden only after the score panel is created inside it.
            comboScore.GetComponent<ComboGetScore>().container.SetActive(false);

            // ------------------------------------------------------------ controls and settings
            GameObject controls = Kit.Make("Controls", uiRoot.transform, typeof(GameSetting));
            GameSetting setting = controls.GetComponent<GameSetting>();
            // Each control mode and the gravity switch gets two blank sprites.
            setting.sildeSprites = Kit.BlankSprites("Silde", 2);
            setting.padSprites = Kit.BlankSprites("Pad", 2);
            setting.gravitySprites = Kit.BlankSprites("Gravity", 2);
            GameObject pad = Kit.Make("Pad Control", controls.transform, typeof(RectTransform), typeof(SnowBallPadControl));
            SnowBallPadControl padControl = pad.GetComponent<SnowBallPadControl>();
            // The pad control is given the game canvas built above, not a canvas of its own.
            padControl.canvas = canvas.GetComponent<Canvas>();
            // The full-map rect carries the pad's SnowBallPadActive, which the next line picks up
            // from it.
            padControl.padAllMapRect = Kit.Make("Pad All Map", pad.transform, typeof(RectTransform), typeof(SnowBallPadActive)).GetComponent<RectTransform>();
            padControl.padActive = padControl.padAllMapRect.GetComponent<SnowBallPadActive>();
            padControl.padPanel = Kit.Make("Pad Panel", pad.transform, typeof(RectTransform)).transform;
            padControl.padBG = Kit.Make("Pad BG", padControl.padPanel, typeof(RectTransform)).GetComponent<RectTransform>();
            padControl.padFG = Kit.Make("Pad FG", padControl.padPanel, typeof(RectTransform)).GetComponent<RectTransform>();
            // The pad's visible panel, with its background and foreground, starts hidden.
            padControl.padPanel.gameObject.SetActive(false);
            // One camera under the canvas serves both the pad and the slide control.
            GameObject uiCamera = Kit.Make("UI Camera", canvas.transform, typeof(Camera));
            padControl.uirendererCamera = uiCamera.GetComponent<Camera>();
            GameObject slide = Kit.Make("Silde Control", controls.transform, typeof(RectTransform), typeof(SnowBallSildeControl));
            SnowBallSildeControl slideControl = slide.GetComponent<SnowBallSildeControl>();
            slideControl.uicamera = uiCamera.GetComponent<Camera>();
            slideControl.sliderActive = Kit.Make("Silde Active", slide.transform, typeof(RectTransform), typeof(SnowBallSildeActive)).GetComponent<RectTransform>();
            // The toggles read on the next three lines are not set in this method, so these
            // listener lines must follow the AutoFill call.
            Kit.AutoFill(controls, ui.settingPanel.transform);
            // The new toggle value is ignored; each change calls its switch method, which then
            // runs with no argument.
            setting.musicToggle.onValueChanged.AddListener(on => setting.SwitchMusic());
            setting.effectToggle.onValueChanged.AddListener(on => setting.SwitchAudioEffect());
            setting.shakeToggle.onValueChanged.AddListener(on => setting.SwitchShake());
            // The setting keeps both control scripts so it can move between them.
            setting.padControlScript = padControl;
            setting.sildeControlScript = slideControl;

            // ------------------------------------------------------------ skill buttons and skill managers
            GameObject skills = Kit.Make("Ball Skills", uiRoot.transform, typeof(BallSkillManager));
            BallSkillManager skillManager = skills.GetComponent<BallSkillManager>();
            // Two skill buttons; each gets one cooling frame image and joins ballSkillsScript in
            // creation order.
            for (int i = 0; i < 2; i++)
            {
                GameObject button = Kit.Make("Ball Skill Button " + i, skills.transform, typeof(RectTransform), typeof(BallSkillButton));
                BallSkillButton bsb = button.GetComponent<BallSkillButton>();
                bsb.coolingFrame = Images("Cooling Frame", button.transform, 1);
                skillManager.ballSkillsScript.Add(bsb);
            }
            // One BallSkillInfo per SkillType value, in Enum.GetValues order, which is the enum's
            // value order.
            foreach (SkillType type in Enum.GetValues(typeof(SkillType)))
            {
                BallSkillInfo info = new BallSkillInfo { skillType = type, ballSkillSprite = Kit.BlankSprite("Skill " + type), activeBallSkillCall = new UnityEngine.Events.UnityEvent() };
                // Every skill also starts the equipped ball skin's skill.
                info.activeBallSkillCall.AddListener(skillManager.ActiveBallSkill);
                // Types missing from this switch keep only the skin-skill listener.
                switch (type)
                {
                    case SkillType.Skill_Boom: info.activeBallSkillCall.AddListener(skillManager.ActiveBoom); break;
                    case SkillType.Skill_IceRain: info.activeBallSkillCall.AddListener(skillManager.ActiveIceRain); break;
                    case SkillType.Skill_Sword: info.activeBallSkillCall.AddListener(skillManager.ActiveSword); break;
                    case SkillType.Skill_Invincible: info.activeBallSkillCall.AddListener(skillManager.ActiveInvincible); break;
                    case SkillType.Skill_Freeze: info.activeBallSkillCall.AddListener(skillManager.ActiveFreeze); break;
                    case SkillType.Skill_Missile: info.activeBallSkillCall.AddListener(skillManager.ActiveMissle); break;
                }
                skillManager.ballSkillInfoList.Add(info);
            }
            GameObject countDown = Kit.Make("Skill Count Down Tip", uiRoot.transform, typeof(SkillCountDownTip));
            // The countdown tip gets two images.
            countDown.GetComponent<SkillCountDownTip>().skillCountDownIMG = Images("Count Down", countDown.transform, 2);

            GameObject managers = Kit.Make("Skill Managers", null);
            // Each manager type gets its own child named after the type. The
            // GetComponentInChildren calls below rely on there being one of each under this root.
            foreach (Type t in new[]
            {
                typeof(IceRainManager), typeof(MissileManager), typeof(SwordManager), typeof(ThunderManager), typeof(TornadoManager), typeof(BlackHoleManager),
                typeof(PoliceManager), typeof(TrailManager), typeof(VirusManager), typeof(RandomkillManager), typeof(RejectionManager), typeof(RudeDashManager),
                typeof(HealthManager), typeof(DizzinessManager), typeof(IceBulletManager), typeof(MultipleTornadoManager), typeof(BearThrowIceCubeManager),
                typeof(BallState), typeof(BallBuff), typeof(MyTimer), typeof(ShowBossName), typeof(RoundTip), typeof(QuestsManager),
            })
            {
                Kit.Make(t.Name, managers.transform, t);
            }
            // The bosses' name cards: the monkey's, then the elephant's.
            managers.GetComponentInChildren<ShowBossName>().bossNames = HiddenPanels(canvas.transform, "Boss Name Monkey", "Boss Name Elephant");
            // The tips that open a wave: a round's, a boss's, a revive's (RoundTipType order).
            managers.GetComponentInChildren<RoundTip>().tips = HiddenPanels(canvas.transform, "Round Tip", "Boss Tip", "Revive Tip");
            // GetChild(0) is again the FollowBall object, so the skin skills' pieces move with the
            // ball.
            BuildBallSkinSkills(managers.transform, follow.transform.GetChild(0), canvas.transform);
            IceRainManager iceRain = managers.GetComponentInChildren<IceRainManager>();
            // Ice rain hits within 6 and lands at random within 3.
            iceRain.hitRange = 6f;
            iceRain.randomRadius = 3f;
            // The boss close-up is a camera of its own.
            Kit.Make("Boss Presentation Camera", managers.transform, typeof(Camera), typeof(BossPresentation));
            // In the battle the quest panel is not shown: QuestsManager only records progress.
            QuestsManager quests = managers.GetComponentInChildren<QuestsManager>();
            // The closure keeps the quests reference found above and runs in the fixup's Awake, so
            // QuestsManager starts with no title and zero quest cards.
            Kit.Add<SceneFixup>("Scene Fixup", null).fix = () =>
            {
                quests.title = null;
                quests.qc = new QuestCard[0];
            };

            // ------------------------------------------------------------ intro
            BuildStartShow(canvas);

            // ------------------------------------------------------------ game over: revive and result
            GameObject revive = Kit.Make("Revive Count Down", uiRoot.transform, typeof(ReviveCountDown), typeof(Animation));
            // The countdown's own Animation component is stored in its field, and the one-second
            // clip is registered on the same object.
            revive.GetComponent<ReviveCountDown>()._animation = revive.GetComponent<Animation>();
            Animation.RegisterClip(revive, "Revive Count Down", 1f, false);
            GameObject result = Kit.Make("Game Result", uiRoot.transform, typeof(GameResult));
            GameResult gameResult = result.GetComponent<GameResult>();
            // Result digits are ten blank sprites, indexed by digit value.
            gameResult.numbers = Kit.BlankSprites("Result Digit", 10);
            gameResult.container = Kit.Make("Result Container", canvas.transform, typeof(RectTransform));
            // The result container starts hidden; the buttons, labels and share panel made below
            // sit inside it.
            gameResult.container.SetActive(false);
            // OK (then back to the menu) and restart, each with its label; the result's code moves and scales them.
            gameResult.corfirmButton = ResultButton("Result OK", gameResult.container.transform, gameResult.ButtonClick);
            // Restart reuses the setting's ReloadScene, and OK calls the result's own ButtonClick.
            gameResult.restartButton = ResultButton("Restart", gameResult.container.transform, setting.ReloadScene);
            // Only the OK button's RectTransform is kept in buttonCorfirm.
            gameResult.buttonCorfirm = gameResult.corfirmButton.GetComponent<RectTransform>();
            gameResult.buttonLabel = Kit.Label("Result OK Label", gameResult.corfirmButton.transform, "");
            gameResult.buttonLabel2 = Kit.Label("Restart Label", gameResult.restartButton.transform, "");
            // The share panel: a button for each platform the game's accounts name, by its ShareSDK number.
            gameResult.shareGo = Kit.Make("Share", gameResult.container.transform, typeof(RectTransform));
            // Each pair is deconstructed in the foreach, and every iteration's lambda captures its
            // own type value, so each button passes its own number to Share.
            foreach ((string platform, int type) in new[] { ("Facebook", 10), ("GooglePlus", 14), ("WeChat", 22), ("QQ", 24) })
            {
                Kit.Add<Button>("Share " + platform, gameResult.shareGo.transform).onClick.AddListener(() => manager.Share(type));
            }
            // AutoFill runs after the share buttons exist, with the container as the place it
            // fills from.
            Kit.AutoFill(result, gameResult.container.transform);
            AddChestOpening(canvas.transform);

            if (guide)
            {
                // Eight guide panels, indexed 0 to 7, all start hidden. They, the text, frame,
                // mask and exit button exist only in the guide scene.
                manager._guideArray = new GameObject[8];
                for (int i = 0; i < 8; i++)
                {
                    manager._guideArray[i] = Kit.Make("Guide " + i, canvas.transform, typeof(RectTransform));
                    manager._guideArray[i].SetActive(false);
                }
                manager._guideText = Kit.Label("Guide Text", canvas.transform, "");
                manager._guideFrame = Kit.Make("Guide Frame", canvas.transform, typeof(RectTransform));
                manager._guideMask = Kit.Make("Guide Mask", canvas.transform, typeof(RectTransform));
                manager._exitButton = Kit.Add<Button>("Exit", canvas.transform);
                // The guide's exit returns to the menu through the setting's BackMenu.
                manager._exitButton.onClick.AddListener(setting.BackMenu);
            }
        }

        // What the ball skins' skills use in the scene: the pieces that go with the ball sit under FollowBall.
        private static void BuildBallSkinSkills(Transform managers, Transform ball, Transform canvas)
        {
            // Tornado: a whirl around the ball that catches the animals it touches, then a burst.
            TornadoManager tornado = managers.GetComponentInChildren<TornadoManager>();
            // The tornado is a trigger sphere of radius 5 that starts inactive, with its burst
            // made as a separate particle object.
            tornado.tornadoObj = SkillVolume("Tornado", ball, "Ball Skill Torando", 5f);
            tornado.tornadoObj.SetActive(false);
            tornado.tornadoBoomObj = Kit.Make("Tornado Boom", ball, typeof(ParticleSystem));
            tornado.tornadoBoomObj.SetActive(false);

            // Police: the range that grows around the ball, its tip, where it aims and fires from.
            PoliceManager police = managers.GetComponentInChildren<PoliceManager>();
            // The police range is untagged and has radius 1 before it grows over sizeUpTime, 0.5.
            GameObject check = SkillVolume("Police Check Ball", ball, "Untagged", 1f);
            Police checkBall = check.AddComponent<Police>();
            // The check ball's pool type is the skill effect pool.
            checkBall.poolType = GamePoolManager.PoolType.BallSkillEffectPool;
            checkBall.sizeUpTime = 0.5f;
            police.checkBall = checkBall;
            police.tipRange = Kit.Make("Police Tip Range", ball);
            // The tip range starts hidden, while the aim and fire panels stay active under the
            // ball.
            police.tipRange.SetActive(false);
            police.aimPanel = Kit.Make("Police Aim Panel", ball).transform;
            police.fireEffectPanel = Kit.Make("Police Fire Effect Panel", ball).transform;

            // Ice bullets leave from the ball.
            IceBulletManager iceBullet = managers.GetComponentInChildren<IceBulletManager>();
            iceBullet.firePanel = Kit.Make("Ice Bullet Fire Panel", ball).transform;
            // The fire panel starts inactive.
            iceBullet.firePanel.gameObject.SetActive(false);

            // Black hole: at the ball, pulling the animals in; its screen tint, particles and cameras.
            BlackHoleManager blackHole = managers.GetComponentInChildren<BlackHoleManager>();
            GameObject hole = SkillVolume("Black Hole", ball, "Ball Skill Balck Hole", 2f);
            BlackHole holeScript = hole.AddComponent<BlackHole>();
            // The hole's collider starts disabled, so its radius-2 trigger catches nothing until
            // it is turned on.
            hole.GetComponent<Collider>().enabled = false;
            holeScript.balckHoleParticle = Kit.Make("Black Hole Particle", hole.transform, typeof(ParticleSystem));
            holeScript.balckHoleParticle.SetActive(false);
            // The tint image goes on the canvas, not under the ball, and starts hidden.
            holeScript.blackHoleUIEffect = Kit.Add<Image>("Black Hole Tint", canvas);
            holeScript.blackHoleUIEffect.gameObject.SetActive(false);
            holeScript.blackHoleCamera = Kit.Make("Black Hole Camera", hole.transform, typeof(Camera));
            holeScript.blackHoleCamera.SetActive(false);
            // Two cameras start hidden: one under the hole, one under the canvas.
            holeScript.blackHoleCameraUI = Kit.Make("Black Hole Camera UI", canvas, typeof(Camera));
            holeScript.blackHoleCameraUI.SetActive(false);
            blackHole.blackHoleScript = holeScript;

            // The rude dash force is 30.
            managers.GetComponentInChildren<RudeDashManager>().force = 30f;
        }

        // A trigger volume with a kinematic body, tagged for the animals' trigger rules.
        private static GameObject SkillVolume(string name, Transform parent, string tag, float radius)
        {
            // Each volume gets its body and sphere together. Unity needs a Rigidbody on one of the
            // two colliders for trigger contacts.
            GameObject go = Kit.Make(name, parent, typeof(Rigidbody), typeof(SphereCollider));
            go.tag = tag;
            // Kinematic with no gravity, the body follows its parent instead of being moved by
            // physics.
            go.GetComponent<Rigidbody>().isKinematic = true;
            go.GetComponent<Rigidbody>().useGravity = false;
            go.GetComponent<SphereCollider>().isTrigger = true;
            // The radius is in the object's local units, so a scaled parent changes the reach.
            go.GetComponent<SphereCollider>().radius = radius;
            return go;
        }

        private static void BuildStartShow(GameObject gameCanvas)
        {
            // The show's object carries the show script, its audio and the camera-position script
            // together.
            GameObject show = Kit.Make("Start Show", null, typeof(GameStartShow), typeof(StartShowAudio), typeof(StartShowChangeCameraPosition));
            GameStartShow startShow = show.GetComponent<GameStartShow>();

            // Two places the camera turns around, each with its path in: the path flies toward the arena's middle.
            startShow.aroundTargets = new AroundTargetInfo[2];
            for (int i = 0; i < 2; i++)
            {
                // Target 0 mirrors target 1 across x. With side -1 it sits at (-15, 0, 15) and
                // looks at (-15, 1, 15).
                float side = i == 0 ? -1f : 1f;
                AroundTargetInfo info = new AroundTargetInfo();
                info.cameraParentPosition = Kit.Make("Around Target " + i, show.transform).transform;
                info.cameraParentPosition.position = new Vector3(side * 15f, 0f, 15f);
                info.lookAtTarget = Kit.Make("Look At " + i, info.cameraParentPosition).transform;
                // The look-at target sits one unit above its parent's position.
                info.lookAtTarget.position = info.cameraParentPosition.position + Vector3.up;
                // The camera circles at radius 8, within an angle range of 20 to 40.
                info.radius = 8f;
                info.angelMini = 20f;
                info.angelMax = 40f;
                info.lookAtNeedTime = 1f;
                info.tweenPath = new TweenPath();
                DOTweenPath move = Kit.Add<DOTweenPath>("Move Path " + i, show.transform);
                move.transform.position = new Vector3(side * 30f, 10f, 30f);
                // For target 0 the move path starts at (-30, 10, 30) and runs through (-20, 8, 20)
                // and (-5, 12, -5) to (0, 12, -12), on the arena's near side.
                move.wps = new List<Vector3> { new Vector3(side * 20f, 8f, 20f), new Vector3(side * 5f, 12f, -5f), new Vector3(0f, 12f, -12f) };
                move.duration = 3f;
                // Only the move path reports completion, so DoPathComplete is called when it ends,
                // not the look path.
                move.onComplete.AddListener(startShow.DoPathComplete);
                DOTweenPath look = Kit.Add<DOTweenPath>("Look At Path " + i, show.transform);
                look.transform.position = new Vector3(side * 20f, 0f, 20f);
                // For target 0 the look path runs from (-20, 0, 20) through (-10, 0, 10) to the
                // middle. Its three seconds match the move path, so both finish together.
                look.wps = new List<Vector3> { new Vector3(side * 10f, 0f, 10f), Vector3.zero };
                look.duration = 3f;
                info.tweenPath.movePath = move;
                info.tweenPath.lookAtPath = look;
                startShow.aroundTargets[i] = info;
            }

            // The animals' stampede: its default clip runs the talk and, at its end, asks whether the path is over; the
            // "Play" trigger runs the rush and ends the show.
            GameObject animals = Kit.Make("Start Show Animals", show.transform, typeof(Animator), typeof(StartShowAnimation));
            // The default state's events go in time order: turn to the ball at 0.5, back at 1.5,
            // then PlayOver at 3.5.
            Animator.RegisterEvents(animals, "", (0.5f, "CameraTurnToBall"), (1.5f, "CameraTurnToBallBack"), (3.5f, "PlayOver"));
            // The "Play" state's events: AnimalRush at 0.5, then AnimationOver at 3.
            Animator.RegisterEvents(animals, "Play", (0.5f, "AnimalRush"), (3f, "AnimationOver"));
            startShow.startShow = animals;
            // The penguin and chicken each have one renderer, under the animals' object.
            startShow.penguin = new Renderer[] { Kit.Add<MeshRenderer>("Penguin", animals.transform) };
            startShow.chicken = new Renderer[] { Kit.Add<MeshRenderer>("Chicken", animals.transform) };
            // One penguin and one chicken material per ANIMAL_SKINS value, each named by casting
            // its index to the enum.
            int skins = Enum.GetValues(typeof(ANIMAL_SKINS)).Length;
            startShow.penguinMaterial = new Material[skins];
            startShow.chickenMaterial = new Material[skins];
            for (int i = 0; i < skins; i++)
            {
                startShow.penguinMaterial[i] = Kit.BlankMaterial("Penguin " + (ANIMAL_SKINS)i);
                startShow.chickenMaterial[i] = Kit.BlankMaterial("Chicken " + (ANIMAL_SKINS)i);
            }
            // The arena props are the show's only invisibleObj entry.
            startShow.invisibleObj = new GameObject[] { Kit.Make("Arena Props", show.transform) };
            startShow.startShowBallPosition = Kit.Make("Start Show Ball Position", animals.transform).transform;
            startShow.doPathOverCameraLookAtTransform = Kit.Make("Path Over Look At", show.transform).transform;
            // The show has a canvas of its own, separate from the game canvas, and its skip button
            // calls Skip.
            startShow.showCanvas = Kit.Make("Show Canvas", null, typeof(RectTransform), typeof(Canvas));
            startShow.skipButton = Kit.Make("Skip", startShow.showCanvas.transform, typeof(RectTransform), typeof(Button));
            startShow.skipButton.GetComponent<Button>().onClick.AddListener(startShow.Skip);
            startShow.gameCanvas = gameCanvas;

            StartShowAudio audio = show.GetComponent<StartShowAudio>();
            // The audio has one talking clip, blank and one second long.
            audio.talking = new AudioClip[] { Kit.BlankClip("talking", 1f) };
        }

        // A result button: pressed as a Button; its ButtonClickAndScale (target itself, as when left empty) is what the result scales.
        private static ButtonClickAndScale ResultButton(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
        {
            ButtonClickAndScale button = Kit.Make(name, parent, typeof(RectTransform), typeof(Button), typeof(ButtonClickAndScale)).GetComponent<ButtonClickAndScale>();
            // The target is set to the button's own transform, as the comment above notes happens
            // when it is left empty.
            button.target = button.transform;
            button.GetComponent<Button>().onClick.AddListener(onClick);
            return button;
        }

        // Panels under parent, hidden until their code shows one.
        private static GameObject[] HiddenPanels(Transform parent, params string[] names)
        {
            // ConvertAll keeps the names' order, so each panel's index matches its name's place.
            // No names gives an empty array.
            GameObject[] panels = Array.ConvertAll(names, name => Kit.Make(name, parent, typeof(RectTransform)));
            foreach (GameObject panel in panels)
            {
                panel.SetActive(false);
            }
            return panels;
        }

        private static Image[] Images(string name, Transform parent, int count)
        {
            Image[] images = new Image[count];
            for (int i = 0; i < count; i++)
            {
                // Images are numbered from 0 under the one parent, "name 0" to "name count-1". A
                // count of 0 returns an empty array.
                images[i] = Kit.Add<Image>(name + " " + i, parent);
            }
            return images;
        }

    }
}
