// The "Main" scene (the main menu) with the values the inspector would have set, and the prefabs its pools and chests use.
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The Main scene's registration lives in MainMenuScene.
        /// </summary>
        static partial void RegisterMain()
        {
            MainMenuScene.Register();
        }
    }

    /// <summary>
    /// Builds the shared prefabs once in Register, then lays out the Main scene each time its
    /// builder runs.
    /// </summary>
    internal static class MainMenuScene
    {
        // Chest cards (ShardDraw) and the ranking row, made once.
        internal static GameObject shardCard;
        /// <summary>
        /// Serves both as the pool's ranking prefab and as RankingItemContainer's rankingGo.
        /// </summary>
        private static GameObject rankingRow;

        /// <summary>
        /// Register makes the prefabs before "Main" is registered. This matters because Build reads
        /// rankingRow, and AddChestOpening reads shardCard; neither would be set if Build ran
        /// first.
        /// </summary>
        public static void Register()
        {
            // AddChestOpening gives ChestManager this card as its only entry in shardCards.
            shardCard = Kit.UiPrefab("Shard Card", go =>
            {
                ShardDraw draw = go.AddComponent<ShardDraw>();
                draw.animator = go.AddComponent<Animator>();
                // One color a rarity: ordinary, excellent, rare, legend.
                draw.colors = new[] { Color.green, Color.blue, new Color(0.6f, 0.2f, 0.8f), new Color(1f, 0.8f, 0f) };
                // The FX child starts hidden.
                draw.percentFX = Make("Percent FX", go.transform);
                draw.percentFX.SetActive(false);
                // The card's clips: a new shard counts up, a maxed one is sold for gold or diamonds.
                Animator.RegisterEvents(go, "Plus", (0.6f, "PlusOne"), (1.2f, "EndOfPlusOne"));
                Animator.RegisterEvents(go, "Gold", (1.2f, "EndOfSell"));
                Animator.RegisterEvents(go, "Diam", (1.2f, "EndOfSell"));
            });
            // Each ranking row gets three blank rank-icon sprites.
            rankingRow = Kit.UiPrefab("Game Ranking Item", go => go.AddComponent<RankingItem>().rankIconSprite = Kit.BlankSprites("Rank Icon", 3));
            // Each pooled prefab is registered under the same name it was made with.
            SpawnPool.RegisterPrefab("Game Ranking Item", rankingRow.transform);
            // The cards' buttons call their own card; their labels sit in the groups that the cards show and hide.
            SpawnPool.RegisterPrefab("Game Skill Item", Kit.UiPrefab("Game Skill Item", go =>
            {
                SkillItem card = go.AddComponent<SkillItem>();
                card.buttonDisplay = Make("Skill Buttons", go.transform);
                // The button is inside the buttonDisplay group, so hiding that group hides the
                // button too. The click goes to the card's own ButtonClick.
                card.mainButton = Kit.Button(Make("Skill Button", card.buttonDisplay.transform), card.ButtonClick);
                card.buttonLabel = Kit.Label("Skill Button Label", card.mainButton.transform, "");
                card.progressDisplay = Make("Skill Progress", go.transform);
                card.progressLabel = Kit.Label("Skill Progress Label", card.progressDisplay.transform, "");
            }).transform);
            SpawnPool.RegisterPrefab("Game Ornament Item", Kit.UiPrefab("Game Ornament Item", go =>
            {
                OrnamentItem card = go.AddComponent<OrnamentItem>();
                card.buttonDisplay = Make("Skin Buttons", go.transform);
                card.mainButton = Kit.Button(Make("Skin Button", card.buttonDisplay.transform), card.ButtonClick);
                card.buttonLabel = Kit.Label("Skin Button Label", card.mainButton.transform, "");
                card.progressDisplay = Make("Skin Progress", go.transform);
                card.progressLabel = Kit.Label("Skin Progress Label", card.progressDisplay.transform, "");
            }).transform);
            SpawnPool.RegisterPrefab("Game Buff Item", Kit.UiPrefab("Game Buff Item", go =>
            {
                BuffItem card = go.AddComponent<BuffItem>();
                // The prop button sits directly on the card, outside both panels, so it stays
                // visible whichever panel shows.
                card.button = Kit.Button(Make("Prop Button", go.transform), card.BarClick);
                // "Bought" shows with the use panel, the price with the buy panel.
                card.usePanel = Make("Use Panel", go.transform);
                card.alreadyUseLabel = Kit.Label("alreadyUseLabel", card.usePanel.transform, "");
                card.buyPanel = Make("Buy Panel", go.transform);
                card.costMoneyLabel = Kit.Label("costMoneyLabel", card.buyPanel.transform, "");
            }).transform);
            Kit.Scene("Main", Build);
        }

        /// <summary>
        /// Lays out Main in a fixed order. The store's objects are made before AddChestOpening, and
        /// the free-chest and VIP windows reuse main.Popup, so the pop-up layer must exist first.
        /// The profile takes the notice's buyButton.
        /// </summary>
        private static void Build()
        {
            // Make adds a RectTransform ahead of the Canvas.
            Transform canvas = Make("Canvas", null, typeof(Canvas)).transform;

            // ------------------------------------------------------------ top bar, menu bar and the six bar panels
            MainScene main = Kit.Add<MainScene>("MainScene", null);
            main.coinLabel = Kit.Label("Gold", canvas, "0");
            main.crystalLabel = Kit.Label("Diamonds", canvas, "0");
            main.freeChestLabel = Kit.Label("Free Chest Label", canvas, "");
            main.startButtonLabel = Kit.Label("Start Label", canvas, "");
            main.questsLabel = Kit.Label("Quests Label", canvas, "");

            // The order must follow the BarType values: panel i starts active only when i equals
            // (int)BarType.Start, and later code uses index 2 for the start panel. The menu bar
            // has five options, so the setting panel at index 5 gets no option entry.
            string[] panelNames = { "Ranking Panel", "Store Panel", "Start Panel", "Skill Panel", "Ornament Panel", "Setting Panel" };
            Transform[] panels = new Transform[panelNames.Length];
            main.barPanelsInfo = new List<MainScene.BarPanelInfo>();
            for (int i = 0; i < panelNames.Length; i++)
            {
                GameObject panel = Make(panelNames[i], canvas);
                // Only the start panel is visible at first.
                panel.SetActive(i == (int)BarType.Start);
                panels[i] = panel.transform;
                main.barPanelsInfo.Add(new MainScene.BarPanelInfo { go = panel });
            }

            OptionsManager options = Kit.Add<OptionsManager>("Menu Bar", canvas);
            // The same keys name the option objects and give their label text.
            string[] optionKeys = { "RANKING", "STORE", "START", "SKILL", "ORNAMENT" };
            options.optionInfos = new OptionsManager.OptionInfo[optionKeys.Length];
            for (int i = 0; i < optionKeys.Length; i++)
            {
                Transform option = Make("Option " + optionKeys[i], options.transform).transform;
                Kit.Label("Option Label " + i, option, optionKeys[i]);
                GameObject newTip = Make("New " + optionKeys[i], option);
                newTip.SetActive(false);
                // The selected option starts at full scale and the others at 0.9.
                option.localScale = i == (int)BarType.Start ? Vector3.one : Vector3.one * 0.9f;
                options.optionInfos[i] = new OptionsManager.OptionInfo { option = option, optionType = (BarType)i, newTip = newTip };
            }
            options.selectedIMG = Make("Selected", options.transform);
            options.startButton = Make("Start Button", canvas);
            // The listener goes through MainScene.main when clicked, not through the local main.
            Kit.Button(options.startButton, () => MainScene.main.StartGame());
            options.title = Kit.Add<Image>("Title", canvas);
            // Six blank title sprites.
            options.titleSprite = Kit.BlankSprites("Title", 6);
            options.settingLabel = Kit.Label("Setting Label", canvas, "");
            // The prop tip lives on the start panel.
            options.propTipLabel = Kit.Label("Prop Tip", panels[2], "");

            // ------------------------------------------------------------ the shared notice
            MainTip tip = Kit.Add<MainTip>("MainTip", null);
            tip.tip = Make("Tip", canvas);
            tip.tip.SetActive(false);
            tip.titleText = Kit.Label("Tip Title", tip.tip.transform, "");
            tip.tipText = Kit.Label("Tip Text", tip.tip.transform, "");
            tip.submitButton = Make("Tip Submit", tip.tip.transform);
            tip.submitButton2 = Make("Tip Ok", tip.tip.transform);
            tip.cancelButton = Make("Tip Cancel", tip.tip.transform);
            tip.tipOk = Kit.Label("Tip Submit Label", tip.submitButton.transform, "");
            tip.tipOk2 = Kit.Label("Tip Ok Label", tip.submitButton2.transform, "");
            tip.tipCancel = Kit.Label("Tip Cancel Label", tip.cancelButton.transform, "");
            // The two close buttons hide this box, which is captured once here.
            GameObject tipBox = tip.tip;
            // The buy button gets no listener here; it is handed to the profile as buyIcon further
            // down.
            Button buyButton = Kit.Button(tip.submitButton, null);
            Kit.Button(tip.submitButton2, () => tipBox.SetActive(false));
            Kit.Button(tip.cancelButton, () => tipBox.SetActive(false));
            foreach (string icon in new[] { "tipIcon", "tipIcon1", "tipIcon2", "tipIcon3" })
            {
                // "tipIcon" is seven characters long, so Substring(7) gives "", "1", "2" and "3".
                // The objects are named "Tip Icon ", "Tip Icon 1" and so on.
                GameObject go = Make("Tip Icon " + icon.Substring(7), tip.tip.transform);
                // GetField finds public instance fields only. If MainTip had no field by that
                // name, GetField would return null and SetValue would throw.
                typeof(MainTip).GetField(icon).SetValue(tip, go);
            }

            // The pop-up layer: free chests, VIP, profile.
            main.Popup = Make("Popup", canvas);
            // The pop-up layer and the free-chest window both start hidden.
            main.Popup.SetActive(false);
            main.FreeChest = Make("Free Chest", main.Popup.transform);
            main.FreeChest.SetActive(false);
            Kit.Button(Make("Free Chest Button", canvas), () => MainScene.main.OpenFreeChestWindow());

            // ------------------------------------------------------------ store: diamond packs and chests
            MainStore store = Kit.Add<MainStore>("MainStore", null);
            InAppManager inApp = store.gameObject.AddComponent<InAppManager>();
            // Two pages, each with a tab and a tab mask at the same index.
            store.goArray = new GameObject[2];
            store.buttonArray = new RectTransform[2];
            store.buttonMaskArray = new GameObject[2];
            string[] pages = { "Diamonds Page", "Chests Page" };
            for (int i = 0; i < 2; i++)
            {
                store.goArray[i] = Make(pages[i], panels[1]);
                store.goArray[i].SetActive(i == 0);
                // The loop variable is copied so that each tab's listener keeps its own page
                // number; capturing i would leave every listener with 2.
                int page = i;
                // The cast holds because Make always adds a RectTransform.
                store.buttonArray[i] = (RectTransform)Kit.Button(Make(pages[i] + " Tab", panels[1]), () => MainStore.main.SelectPanel(page)).transform;
                // The diamonds tab starts at full size and unmasked; the chests tab starts at 0.7
                // and masked. This matches the shown page and currentChoosePanel.
                store.buttonArray[i].localScale = i == 0 ? Vector3.one : Vector3.one * 0.7f;
                store.buttonMaskArray[i] = Make(pages[i] + " Tab Mask", store.buttonArray[i]);
                store.buttonMaskArray[i].SetActive(i != 0);
            }
            store.currentChoosePanel = STORE_PAGE.DIAMS;
            store.storeTreasurePanel = store.goArray[1].transform;
            store.getPurple = Kit.Label("Get Purple", store.goArray[1].transform, "");
            store.getOrange = Kit.Label("Get Orange", store.goArray[1].transform, "");
            store.storeTreasures = new List<StoreTreasure>();
            // One store entry per chest type, named after the enum value.
            foreach (CHEST_TYPES type in new[] { CHEST_TYPES.GOLD_CHEST, CHEST_TYPES.GOLD_CHEST_X5, CHEST_TYPES.DIAM_CHEST, CHEST_TYPES.DIAM_CHEST_X5 })
            {
                StoreTreasure treasure = Kit.Add<StoreTreasure>(type.ToString(), store.goArray[1].transform);
                treasure.treasureType = type;
                treasure.title = Kit.Label(type + " Title", treasure.transform, "");
                treasure.priceText = Kit.Label(type + " Price", treasure.transform, "");
                store.storeTreasures.Add(treasure);
            }

            inApp.loading = Make("Store Loading", store.goArray[0].transform);
            // Six diamond packs; every array below has one slot per pack.
            inApp.diamsText = new Text[6];
            inApp.priceText = new Text[6];
            inApp.nameText = new Text[6];
            inApp.itemName = new Text[6];
            inApp.frame = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                // Copied for the same reason as page: each pack's button buys its own index.
                int pack = i;
                Transform packGo = Kit.Button(Make("Pack " + i, store.goArray[0].transform), () => InAppManager.main.PurchaseProduct(pack)).transform;
                inApp.diamsText[i] = Kit.Label("Pack " + i + " Diamonds", packGo, "");
                inApp.priceText[i] = Kit.Label("Pack " + i + " Price", packGo, "");
                inApp.nameText[i] = Kit.Label("Pack " + i + " Offer", packGo, "");
                inApp.itemName[i] = Kit.Label("Pack " + i + " Name", packGo, "");
                inApp.frame[i] = Make("Pack " + i + " Frame", packGo);
            }

            // ------------------------------------------------------------ chest opening
            Scenes.AddChestOpening(canvas);

            // ------------------------------------------------------------ free chests
            FreeChestsMenu free = Kit.Add<FreeChestsMenu>("FreeChestsMenu", null);
            // The free-chest window is the hidden FreeChest child of the pop-up layer.
            free.freeChestPanel = main.FreeChest;
            Transform freePanel = main.FreeChest.transform;
            free.title = Kit.Label("Free Title", freePanel, "");
            free.chestTitles = new Text[3];
            free.chestButtons = new Button[3];
            free.freeChestTimeTexts = new Text[3];
            // The three timers start at zero.
            free.freeChestTime = new int[3];
            string[] freeNames = { "Free Gold Chest", "Free Diamond Chest", "Score Chest" };
            for (int i = 0; i < 3; i++)
            {
                // Copied so that each button collects its own chest.
                int index = i;
                free.chestButtons[i] = Kit.Button(Make(freeNames[i], freePanel), () => FreeChestsMenu.main.Collect(index));
                free.chestTitles[i] = Kit.Label(freeNames[i] + " Title", freePanel, "");
                free.freeChestTimeTexts[i] = Kit.Label(freeNames[i] + " Time", freePanel, "");
            }
            // The score chest's button (index 2) starts hidden.
            free.chestButtons[2].gameObject.SetActive(false);
            GameObject scoreProgress = Make("Score Chest Progress", freePanel);
            free.scoreChestProgress = Kit.Add<Image>("Score Chest Bar", scoreProgress.transform);
            free.scoreChestProgressLabel = Kit.Label("Score Chest Count", scoreProgress.transform, "");
            free.adGo = Make("Ad Button", freePanel);
            Kit.Button(free.adGo, () => FreeChestsMenu.main.ShowAd());
            free.adText = Kit.Label("Ad Label", free.adGo.transform, "");
            free.newTip = Make("Free Chest New", canvas);
            Kit.Button(Make("Free Chest Close", freePanel), () => FreeChestsMenu.main.Close());

            // ------------------------------------------------------------ VIP
            MainVIP vip = Kit.Add<MainVIP>("MainVIP", null);
            Kit.Button(Make("VIP Button", canvas), () => MainVIP.main.OpenVIP());
            vip.vipLevelLabel = Kit.Label("VIP Level", canvas, "");
            vip.popUPPanel = main.Popup;
            vip.vipPanel = Make("VIP Panel", main.Popup.transform);
            vip.vipPanel.SetActive(false);
            Transform vipPanel = vip.vipPanel.transform;
            vip.progressBar = Kit.Add<Image>("VIP Bar", vipPanel);
            vip.progressLabel = Kit.Label("VIP Progress", vipPanel, "");
            vip.leftDispaly = VipDisplay("VIP Left", vipPanel);
            vip.rightDisaply = VipDisplay("VIP Right", vipPanel);
            // This reads Data.main without a null check, so Build needs Login's Data to exist. The
            // six rows from SetVipLevels give five marks, "VIP Mark 1" to "VIP Mark 5", one per
            // level above 0.
            vip.getLevelMark = new GameObject[Data.main.vipLevelInfo.Count - 1];
            for (int i = 0; i < vip.getLevelMark.Length; i++)
            {
                vip.getLevelMark[i] = Make("VIP Mark " + (i + 1), vipPanel);
            }
            // The close listener goes through MainVIP.main.
            Kit.Button(Make("VIP Close", vipPanel), () => MainVIP.main.CloseVIP());
            vip.tipDiamondEvent = Kit.Label("VIP Tip", vipPanel, "");
            vip.tipObj = Make("VIP Reward", canvas);
            vip.tipObj.SetActive(false);
            vip.unlockVIPNbLabel = Kit.Label("VIP Reward Text", vip.tipObj.transform, "");
            vip.getCoinLabel = Kit.Label("VIP Reward Gold", vip.tipObj.transform, "");
            vip.rareObj = Make("VIP Reward Rare", vip.tipObj.transform);
            vip.legendObj = Make("VIP Reward Legend", vip.tipObj.transform);
            Kit.Button(Make("VIP Get Reward", vip.tipObj.transform), () => MainVIP.main.GetReward());

            // ------------------------------------------------------------ daily quests (on the start panel)
            QuestsManager quests = Kit.Add<QuestsManager>("QuestsManager", null);
            Transform questPanel = Make("Quests", panels[2]).transform;
            quests.title = Kit.Label("Quests Title", questPanel, "");
            quests.refreshTime = Kit.Label("Quests Refresh", questPanel, "");
            quests.progress = Kit.Add<Image>("Stars Bar", questPanel);
            quests.starImage = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                quests.starImage[i] = Kit.Add<Image>("Star " + i, questPanel);
            }
            quests.starSprite = Kit.BlankSprites("Star", 2);
            quests.starText = new Text[4];
            for (int i = 0; i < 4; i++)
            {
                quests.starText[i] = Kit.Label("Stars " + i, questPanel, "");
            }
            // At most seven cards. With Data.main missing there are 7; with 10 quests there are 7;
            // with 4 quests there are 4.
            int questCount = Data.main == null ? 7 : Math.Min(7, Data.main.quests.Count);
            quests.qc = new QuestCard[questCount];
            for (int i = 0; i < questCount; i++)
            {
                QuestCard card = Kit.Add<QuestCard>("Quest " + i, questPanel);
                card.title = Kit.Label("Quest " + i + " Title", card.transform, "");
                card.description = Kit.Label("Quest " + i + " Text", card.transform, "");
                card.progressText = Kit.Label("Quest " + i + " Count", card.transform, "");
                card.progress = Kit.Add<Image>("Quest " + i + " Bar", card.transform);
                // Every card gets three star images and two blank star sprites.
                card.startImage = new Image[3];
                for (int s = 0; s < 3; s++)
                {
                    card.startImage[s] = Kit.Add<Image>("Quest " + i + " Star " + s, card.transform);
                }
                card.startSprite = Kit.BlankSprites("Star", 2);
                card.getButton = Make("Quest " + i + " Get", card.transform);
                // The get button starts hidden, and its Button component is added to the object
                // after it is made.
                card.getButton.SetActive(false);
                card.button = card.getButton.AddComponent<Button>();
                card.getButtonText = Kit.Label("Quest " + i + " Get Label", card.getButton.transform, "");
                card.completed = Make("Quest " + i + " Done", card.transform);
                quests.qc[i] = card;
            }

            // ------------------------------------------------------------ pre-match props (start panel)
            GameObject buffContent = Make("Buff Items", panels[2], typeof(GridLayoutGroup), typeof(BuffItemContainer));
            BuffItemContainer buffs = buffContent.GetComponent<BuffItemContainer>();
            buffs.rectTran = (RectTransform)buffContent.transform;
            // The grid cells are 200 by 300, with 25 between them.
            Grid(buffContent, 200f, 25f);

            // ------------------------------------------------------------ skills (skill panel)
            GameObject skillList = Make("Skill List", panels[3], typeof(SkillItemContainer));
            SkillItemContainer skills = skillList.GetComponent<SkillItemContainer>();
            // Scroll hands its content strip back into skills.rectTran through the out parameter.
            skills.scrollRect = Scroll("Skill Scroll", panels[3], out skills.rectTran);

            // ------------------------------------------------------------ skins (ornament panel)
            GameObject ornamentList = Make("Ornament List", panels[4], typeof(OrnamentItemContainer));
            OrnamentItemContainer ornaments = ornamentList.GetComponent<OrnamentItemContainer>();
            ornaments.scrollRect = Scroll("Ornament Scroll", panels[4], out ornaments.ballRectTran);
            // The content that Scroll named "Ornament Scroll Content" is renamed here.
            ornaments.ballRectTran.name = "Ball Skins";
            // The animal grid sits under the viewport beside the ball content. Only the ball strip
            // is the scroll view's content.
            ornaments.animalRectTran = (RectTransform)Make("Animal Skins", ornaments.scrollRect.viewport, typeof(GridLayoutGroup)).transform;
            Grid(ornaments.animalRectTran.gameObject, 200f, 20f);
            // The two tabs select page 0 and page 1 through OrnamentItemContainer.main.
            ornaments.ballButton = Kit.Button(Make("Ball Tab", panels[4]), () => OrnamentItemContainer.main.SelectPanel(0)).gameObject;
            ornaments.animalButton = Kit.Button(Make("Animal Tab", panels[4]), () => OrnamentItemContainer.main.SelectPanel(1)).gameObject;
            ornaments.ballButtonMask = Make("Ball Tab Mask", ornaments.ballButton.transform);
            ornaments.animalButtonMask = Make("Animal Tab Mask", ornaments.animalButton.transform);

            // ------------------------------------------------------------ ranking (its script stays live: the bar and the profile call it)
            RankingItemContainer ranking = Kit.Add<RankingItemContainer>("RankingItemContainer", null);
            ranking.rectTran = (RectTransform)Make("Ranking View", panels[0]).transform;
            // The view is 600 by 800.
            ranking.rectTran.sizeDelta = new Vector2(600f, 800f);
            ranking.target = (RectTransform)Make("Ranking Rows", ranking.rectTran, typeof(GridLayoutGroup)).transform;
            ranking.glg = ranking.target.GetComponent<GridLayoutGroup>();
            ranking.tranList = new List<Transform>();
            ranking.loading = Make("Ranking Loading", panels[0]);
            ranking.loading.SetActive(false);
            ranking.rankingGo = rankingRow;
            ranking.myRankingRect = (RectTransform)Make("My Ranking", panels[0]).transform;
            // The player's own row is a RankingItem on its own, not a copy of rankingRow, and it
            // gets its own three icons.
            ranking.myRankingItem = ranking.myRankingRect.gameObject.AddComponent<RankingItem>();
            ranking.myRankingItem.rankIconSprite = Kit.BlankSprites("Rank Icon", 3);

            // ------------------------------------------------------------ profile: name and avatar
            ChangeNameIcon profile = Kit.Add<ChangeNameIcon>("Profile", canvas);
            profile.nameText = Kit.Label("Player Name", profile.transform, "");
            profile.headIcon = Kit.Add<Image>("Player Icon", profile.transform);
            profile.newTip = Make("Profile New", profile.transform);
            profile.newTip.SetActive(false);
            // With no Data, the array of avatar sprites is empty.
            int icons = Data.main == null ? 0 : Data.main.headIcon.Count;
            profile.iconArray = Kit.BlankSprites("Head Icon", icons);
            profile.popupGo = main.Popup;
            profile.renamaeGo = Make("Rename", main.Popup.transform);
            profile.renamaeGo.SetActive(false);
            profile.renameInputField = Kit.Add<InputField>("Rename Input", profile.renamaeGo.transform);
            profile.renameTitle = Kit.Label("Rename Title", profile.renamaeGo.transform, "");
            profile.renamePriceText = Kit.Label("Rename Price", profile.renamaeGo.transform, "");
            profile.renameCancel = Kit.Label("Rename Cancel", profile.renamaeGo.transform, "");
            profile.renameTip = Kit.Label("Rename Tip", profile.renamaeGo.transform, "");
            Kit.Button(Make("Rename Ok", profile.renamaeGo.transform), () => ChangeNameIcon.main.Rename());
            profile.changeIconGo = Make("Change Icon", main.Popup.transform);
            profile.changeIconGo.SetActive(false);
            profile.changeHeadIconTitle = Kit.Label("Change Icon Title", profile.changeIconGo.transform, "");
            profile.content = (RectTransform)Make("Icons", profile.changeIconGo.transform).transform;
            // The avatar template: picture, button, price tag (with its text first), "New" badge and selection frame.
            HeadIconGameObject template = Kit.Add<HeadIconGameObject>("Head Icon", profile.content);
            template._headIcon = template.gameObject.AddComponent<Image>();
            template._button = template.gameObject.AddComponent<Button>();
            template._pice = Make("Price", template.transform);
            // The price text is not stored; only its parent object is kept.
            Kit.Label("Price Text", template._pice.transform, "");
            template._new = Make("New", template.transform);
            template._new.SetActive(false);
            template._select = Make("Select", template.transform);
            template._select.SetActive(false);
            profile.headIconGo = template.gameObject;
            // The notice's submit button becomes the avatar buy button.
            profile.buyIcon = buyButton;
            // The profile's buttons open its two windows over the pop-up layer.
            GameObject popup = main.Popup, rename = profile.renamaeGo, changeIcon = profile.changeIconGo;
            Kit.Button(Make("Rename Button", profile.transform), () => { popup.SetActive(true); rename.SetActive(true); });
            Kit.Button(Make("Change Icon Button", profile.transform), () => { popup.SetActive(true); changeIcon.SetActive(true); });

            // ------------------------------------------------------------ settings (setting panel)
            MainSetting setting = Kit.Add<MainSetting>("MainSetting", panels[5]);
            Transform settingPanel = panels[5];
            // Toggle drops the new value, so each switch method gets no argument.
            setting.musicToggle = Toggle("MusicToggle", settingPanel, () => MainSetting.main.SwitchMusic());
            setting.effectToggle = Toggle("SoundToggle", settingPanel, () => MainSetting.main.SwitchAudioEffect());
            setting.shadowToggle = Toggle("ShadowToggle", settingPanel, () => MainSetting.main.SwitchShadow());
            setting.shakeToggle = Toggle("VibrateToggle", settingPanel, () => MainSetting.main.SwitchShake());
            setting.sildeControl = Kit.Add<Image>("Drag Control", settingPanel);
            setting.padControl = Kit.Add<Image>("Pad Control", settingPanel);
            // Each control image passes its ControlType as an int.
            Kit.Button(setting.sildeControl.gameObject, () => MainSetting.main.SelectControlType((int)ControlType.Silde));
            Kit.Button(setting.padControl.gameObject, () => MainSetting.main.SelectControlType((int)ControlType.Pad));
            setting.sildeSprites = Kit.BlankSprites("Drag", 2);
            setting.padSprites = Kit.BlankSprites("Pad", 2);
            setting.gravitySprites = Kit.BlankSprites("Gravity", 2);
            // Eleven public MainSetting fields are filled by name, each with a label called
            // "Setting " plus the field name.
            foreach (string field in new[] { "shadowLabel", "soundLabel", "musicLabel", "shakeLabel", "tutorialLabel", "inputLabel", "dragLabel", "dpadLabel", "binding", "logout", "logout2" })
            {
                typeof(MainSetting).GetField(field).SetValue(setting, Kit.Label("Setting " + field, settingPanel, ""));
            }
            setting.bindButtonGo = Kit.Button(Make("Bind Button", settingPanel), () => MainSetting.main.Bind()).gameObject;
            setting.exitButtonGo = Kit.Button(Make("Exit Button", settingPanel), () => MainSetting.main.Exit()).gameObject;
            // The tutorial button is the last child of the setting panel.
            Scenes.AddTutorialEntry(settingPanel);

            // Fields the editor leaves empty; the fill would have given them a stray card under the lists.
            Kit.Add<Scenes.SceneFixup>("Main Fixup", null).fix = () =>
            {
                ClearLastOpen(buffs, b => b.lastOpenInfo, b => b.lastOpenInfo = null);
                ClearLastOpen(skills, s => s.lastOpenInfo, s => s.lastOpenInfo = null);
                ClearLastOpen(ornaments, o => o.lastOpenInfo, o => o.lastOpenInfo = null);
            };
        }

        /// <summary>
        /// If get returns a component, the whole GameObject holding it is destroyed at once. clear
        /// then runs whether or not there was one. Unity's != treats a destroyed object as null, so
        /// a dead reference is skipped and still cleared.
        /// </summary>
        private static void ClearLastOpen<T>(T container, Func<T, Component> get, Action<T> clear)
        {
            Component stray = get(container);
            if (stray != null)
            {
                UnityEngine.Object.DestroyImmediate(stray.gameObject);
            }
            clear(container);
        }

        // ---------------------------------------------------------------- small makers

        private static GameObject Make(string name, Transform parent, params Type[] components)
        {
            // RectTransform always comes first. With no extra types the array holds only
            // RectTransform; Make("X", p, typeof(Canvas)) passes [RectTransform, Canvas].
            Type[] all = new Type[components.Length + 1];
            all[0] = typeof(RectTransform);
            components.CopyTo(all, 1);
            return Kit.Make(name, parent, all);
        }

        private static Toggle Toggle(string name, Transform parent, UnityAction onChanged)
        {
            Toggle toggle = Kit.Add<Toggle>(name, parent);
            // The listener drops the toggle's bool and calls onChanged.
            toggle.onValueChanged.AddListener(on => onChanged());
            return toggle;
        }


        /// <summary>
        /// Each side of the VIP panel gets its own object with a diamond label and a level label.
        /// </summary>
        private static VIPDisplay VipDisplay(string name, Transform parent)
        {
            GameObject go = Make(name, parent);
            return new VIPDisplay
            {
                dispalyObj = go,
                diamonsLabel = Kit.Label(name + " Diamonds", go.transform, ""),
                levelDisplayLabel = Kit.Label(name + " Level", go.transform, ""),
            };
        }

        /// <summary>
        /// The GameObject must already carry a GridLayoutGroup, or GetComponent returns null. The
        /// cell height is 1.5 times the width, so 200 gives 200 by 300. The padding is 10 on the
        /// left and right and 0 on the top and bottom.
        /// </summary>
        private static void Grid(GameObject go, float cell, float spacing)
        {
            GridLayoutGroup grid = go.GetComponent<GridLayoutGroup>();
            grid.cellSize = new Vector2(cell, cell * 1.5f);
            grid.spacing = new Vector2(spacing, spacing);
            grid.padding = new RectOffset { left = 10, right = 10 };
        }

        // A horizontal scroll view: the view, and a content strip laid out as a grid.
        private static FBScrollRect Scroll(string name, Transform parent, out RectTransform content)
        {
            FBScrollRect scroll = Kit.Add<FBScrollRect>(name, parent);
            // Vertical scrolling is turned off.
            scroll.vertical = false;
            scroll.viewport = (RectTransform)Make(name + " View", scroll.transform).transform;
            // The viewport is 900 by 400, and the content strip is its child.
            scroll.viewport.sizeDelta = new Vector2(900f, 400f);
            content = (RectTransform)Make(name + " Content", scroll.viewport, typeof(GridLayoutGroup)).transform;
            Grid(content.gameObject, 200f, 20f);
            // The content is set after the grid is laid out, and it is also returned through the
            // out parameter.
            scroll.content = content;
            return scroll;
        }
    }
}
