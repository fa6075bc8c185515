/*
 * Drives the main menu end to end through the PlayPath harness and checks the results in the
 * shared GameSave.main and in live UI objects. Every menu test starts from ToMain, which fixes the
 * server's clock and waits until the free chests have read the server's time. Tests act through
 * PlayPath.Do commands (click, touch, type, wait, show) or by invoking handlers directly.
 * SavedThenLoaded confirms that values reached the server: it waits for the pending saves to be
 * answered, then reloads the save. Settle is called between actions whose saves must be answered
 * one at a time.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static PlayPath;

// The main-menu jobs, from the start against the server stand-in (a new account brought to "Main" as a player does),
// through the screens' own handlers; the saved values come back from the server's save (1021) and load (1022).
public class MainMenuTests
{
    // The server's clock for these tests: 18:00, six hours before the day turns.
    private static readonly DateTime Evening = new DateTime(2030, 3, 14, 18, 0, 0, DateTimeKind.Utc);

    // setup may change the server further before it starts.
    private static PlayPath ToMain(Action<Server.GameServer> setup = null)
    {
        // Evening is set before setup runs, so a setup delegate can still change the date or write
        // the server's store file before the game starts.
        PlayPath game = new PlayPath(server => { server.FixedDate = Evening; setup?.Invoke(server); });
        // Every test below depends on reaching the Main scene, so a failed login path stops the
        // test here.
        Assert.True(game.GoToMain());
        // The free chests read the server's time once the menu starts.
        Assert.True(RunUntil(() => FreeChestsMenu.main.getTimeSuccess, 10f));
        // Three more frames pass before the test hands the game back, so the screens are drawn
        // with the time already known.
        game.Frames(3);
        return game;
    }

    /// <summary>
    /// Tests write fields here to set up a case and read them back afterwards, so the menu's
    /// handlers see exactly what a test wrote.
    /// </summary>
    private static GameSave Save => GameSave.main;

    // A live Text by its object's name.
    private static string Shown(string name)
    {
        // First throws if no active Text has that name, so a missing label fails the test instead
        // of returning null. If several labels share a name, the first one FindObjectsOfType
        // returns is used.
        return UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.gameObject.name == name).text;
    }

    /// <summary>
    /// Returns null while the tip panel is hidden, so Assert.Null(Tip) shows that the tip was
    /// dismissed.
    /// </summary>
    private static string Tip => MainTip.main.tip.activeSelf ? MainTip.main.tipText.text : null;

    // Waits for the saves sent so far to be answered, then loads the account's save from the server.
    private static ActionResult SavedThenLoaded(PlayPath game, int savesBefore)
    {
        // savesBefore must be counted before the action being checked; otherwise this wait could
        // be met by an earlier save.
        Assert.True(RunUntil(() => game.Saves > savesBefore, 5f));
        // One answered save is not enough: later saves may still be in flight, and the load must
        // come after the last of them.
        Settle(game);
        ActionResult loaded = null;
        // The callback stores the server's reply. The loop below then polls until it arrives or 5
        // seconds pass.
        Net.Instance.Send(1022, r => loaded = r, null, true);
        Assert.True(RunUntil(() => loaded != null, 5f));
        return loaded;
    }

    // Runs until no save has been answered for a while: the client sends its saves side by side, so a test lets
    // one arrive before it makes the next.
    private static void Settle(PlayPath game)
    {
        // seen holds the last count observed, and quiet counts passes with no new answer. Any new
        // answer resets quiet, so the loop ends only after about 20 passes in a row with nothing
        // new.
        for (int seen = game.Saves, quiet = 0; quiet < 20; quiet++)
        {
            game.Frames(1);
            // The sleep gives the server's replies real time to come back, because frames alone
            // can run faster than the network.
            System.Threading.Thread.Sleep(5);
            if (game.Saves != seen)
            {
                seen = game.Saves;
                quiet = 0;
            }
        }
    }

    private static void OpenChestToTheEnd(PlayPath game)
    {
        // A chest can take many frames to show all its shards, so the wait allows up to 60
        // seconds.
        Assert.True(RunUntil(() => ChestManager.main.drawingState == CHEST_DRAW_STATE.READY_TO_CLOSE, 60f));
        // An empty string from Do means the click found its button and went through.
        Assert.Equal("", game.Do("click button:Chest Close"));
        // Back in IDLE, the chest manager can start another draw. Later steps in the same test
        // rely on this.
        Assert.Equal(CHEST_DRAW_STATE.IDLE, ChestManager.main.drawingState);
    }

    private static T Item<T>(Func<T, bool> which) where T : Component
    {
        // Throws if no live component matches, which fails the test at the lookup.
        return UnityEngine.Object.FindObjectsOfType<T>().First(which);
    }

    private static int IndexOf<T>(Func<T, bool> which) where T : Component
    {
        // Returns -1 if nothing matches. The index points into FindObjectsOfType's array, so it is
        // only meaningful to "Type#index" commands if that order holds when the command runs.
        return Array.FindIndex(UnityEngine.Object.FindObjectsOfType<T>(), t => which(t));
    }

    // ---------------------------------------------------------------- 1. main screen and menu bar

    [Fact]
    public void MainShowsTheMoneyTheBarOpensEachPanelAndTheBadgesAndTipShow()
    {
        using (PlayPath game = ToMain())
        {
            // "show" returns a text dump of the screen. A new account starts with 0 gold and 0
            // diamonds.
            string shown = game.Do("show");
            Assert.Contains("Text Gold: 0", shown);
            Assert.Contains("Text Diamonds: 0", shown);

            // Enough shards to unlock the freeze skill and the police skin: both badges go up.
            Save.shardsNumber[29] = 10;
            // 10 and 20 are the unlock amounts for these two shards, as the skill and skin tests
            // below also use.
            Save.shardsNumber[22] = 20;
            // SetNew recomputes the bar's badges from the shard counts just written.
            game.Do("click MainScene.SetNew");
            Assert.True(OptionsManager.main.optionInfos[(int)BarType.Skill].newTip.activeSelf);
            Assert.True(OptionsManager.main.optionInfos[(int)BarType.Ornament].newTip.activeSelf);

            // Each index opens exactly one panel, and -1 maps to the Setting panel. The start
            // button is visible only on index 2, so the loop checks both the panel switch and the
            // start button's rule.
            foreach (int index in new[] { 0, 1, 3, 4, 2, -1 })
            {
                game.Do("click OptionsManager.Select " + index);
                int panel = index == -1 ? (int)BarType.Setting : index;
                for (int i = 0; i < MainScene.main.barPanelsInfo.Count; i++)
                {
                    Assert.Equal(i == panel, MainScene.main.barPanelsInfo[i].go.activeSelf);
                }
                Assert.Equal(index == 2, OptionsManager.main.startButton.activeSelf);
            }
            // Selecting a panel by name works without the bar. It also closes the Setting panel
            // left open by the loop's last step.
            game.Do("click MainScene.SetSelectBarPanelActive Store");
            Assert.True(MainScene.main.barPanelsInfo[(int)BarType.Store].go.activeSelf);
            Assert.False(MainScene.main.barPanelsInfo[(int)BarType.Setting].go.activeSelf);

            // Two tips in a row are joined with a newline in one panel, not shown one after
            // another.
            game.Do("click MainTip.Tip first");
            game.Do("click MainTip.Tip second");
            Assert.Equal("first\nsecond", Tip);
            // A single Ok dismisses both queued lines.
            game.Do("click button:Tip Ok");
            Assert.Null(Tip);
        }
    }

    // ---------------------------------------------------------------- 2. store chests

    [Fact]
    public void AStoreChestIsPaidOpenedToItsShardsAndSavedAndRefusedWhenGoldIsShort()
    {
        using (PlayPath game = ToMain())
        {
            // 1500 gold pays for one 1000-gold chest but not a second.
            Save.gold = 1500;
            game.Do("click OptionsManager.Select 1");
            game.Do("click MainStore.SelectPanel 1");
            Assert.True(MainStore.main.goArray[1].activeSelf);
            // At VIP level 0 the list price is shown unchanged. Compare 950 at level 1 in the
            // discount test.
            Assert.Equal("1000", Shown("GOLD_CHEST Price"));

            int saves = game.Saves;
            // A touch down followed by a touch up on the chest counts as one tap.
            game.Do("touch StoreTreasure@GOLD_CHEST down 0 0");
            game.Do("touch StoreTreasure@GOLD_CHEST up 0 0");
            // 1500 - 1000 = 500, and the Gold label shows the new amount at once.
            Assert.Equal(500, Save.gold);
            Assert.Equal("500", Shown("Gold"));
            // Two quest counters move with the purchase: one adds the 1000 gold spent, the other
            // counts one chest.
            Assert.Equal(1000, Save.questProgress[3]);
            Assert.Equal(1, Save.questProgress[4]);

            // The chest's clip ends in EndOfAnimation; then three shards come one by one.
            Assert.True(RunUntil(() => ChestManager.main.drawingState == CHEST_DRAW_STATE.SHARD, 5f));
            Assert.True(ChestManager.main.shardPanel.activeSelf);
            Assert.True(RunUntil(() => ChestManager.main.drawingState == CHEST_DRAW_STATE.READY_TO_CLOSE, 20f));
            // Only the total is checked, because which shards the chest gives can vary.
            Assert.Equal(3, Save.shardsNumber.Sum());
            Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<ShardDraw>().Length);

            // saves was counted before the purchase, so the reload must reflect it.
            ActionResult loaded = SavedThenLoaded(game, saves);
            Assert.Equal(500, loaded.Get<int>("Gold"));
            // ShardsNumber is saved as comma-separated counts, so summing the parsed entries gives
            // the same 3.
            Assert.Equal(3, loaded.Get<string>("ShardsNumber").Split(',').Sum(int.Parse));

            game.Do("click button:Chest Close");
            // Closing the chest removes the shard cards it created.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<ShardDraw>());
            game.Do("touch StoreTreasure@GOLD_CHEST down 0 0");
            game.Do("touch StoreTreasure@GOLD_CHEST up 0 0");
            // With 500 gold against a 1000 price, the tap shows a tip and changes nothing: gold
            // stays the same and no draw starts.
            Assert.Equal(Localization.Get("NOT_ENOUGH_GOLD"), Tip);
            Assert.Equal(500, Save.gold);
            Assert.Equal(CHEST_DRAW_STATE.IDLE, ChestManager.main.drawingState);

            // Picking subpanel 0 hides subpanel 1; only one store subpanel is active at a time.
            game.Do("click MainStore.SelectPanel 0");
            Assert.True(MainStore.main.goArray[0].activeSelf);
            Assert.False(MainStore.main.goArray[1].activeSelf);
        }
    }

    // ---------------------------------------------------------------- 3. diamond packs

    [Fact]
    public void DiamondPacksShowTheirPricesAndAnUnpaidPurchaseAddsNothing()
    {
        using (PlayPath game = ToMain())
        {
            game.Do("click OptionsManager.Select 1");
            // Prices arrive after the panel opens, so the test waits for one of them before
            // reading the rest.
            Assert.True(RunUntil(() => Shown("Pack 5 Price") == "$0.99", 3f));
            Assert.Equal("+120", Shown("Pack 0 Diamonds"));

            // A purchase with no completed payment leaves the loading cover hidden and adds no
            // diamonds, VIP diamonds or purchase counts.
            game.Do("click InAppManager.PurchaseProduct 2");
            Assert.False(InAppManager.main.loading.activeSelf);
            Assert.Equal(0, Save.diamonds);
            Assert.Equal(0, Save.VIPDiamonds);
            Assert.All(Save.buyDiamondsCount, n => Assert.Equal(0, n));
        }
    }

    // ---------------------------------------------------------------- 4. free chests

    [Fact]
    public void FreeChestsOpenWhenReadyAreRefusedEarlyAndTheAdGivesDiamonds()
    {
        using (PlayPath game = ToMain())
        {
            game.Do("click MainScene.OpenFreeChestWindow");
            // A new account has never collected: both timed chests are ready.
            Assert.True(FreeChestsMenu.main.chestButtons[0].interactable);
            Assert.Equal(Localization.Get("GET"), Shown("Free Gold Chest Time"));

            // A ready chest starts opening on the click, and the opened-chest quest counts it at
            // once.
            game.Do("click button:Free Gold Chest");
            Assert.Equal(CHEST_DRAW_STATE.OPEN, ChestManager.main.drawingState);
            Assert.Equal(1, Save.questProgress[QUEST_TYPE.OPENED_CHEST]);
            // The new timer is the server's time: six hours less a second to wait.
            Assert.True(RunUntil(() => Save.freeGoldChestTimer == Evening.Ticks.ToString(), 5f));
            // The label shows hours and minutes only, so 5:59:59 reads as 5H59M.
            Assert.Equal("5" + Localization.Get("H") + "59" + Localization.Get("M"), Shown("Free Gold Chest Time"));
            // While the timer runs, the button is not interactable, and Do reports that instead of
            // clicking.
            Assert.Contains("not interactable", game.Do("click button:Free Gold Chest"));
            OpenChestToTheEnd(game);

            // The diamond chest has its own timer, also unset for a new account, so it opens too.
            game.Do("click button:Free Diamond Chest");
            OpenChestToTheEnd(game);
            Assert.False(FreeChestsMenu.main.chestButtons[1].interactable);

            // Ten waves fill the score chest.
            Save.freeScoreChestWaveNb = 12;
            // Enable makes the menu re-read the wave count written just above.
            game.Do("click FreeChestsMenu.Enable");
            game.Do("click button:Score Chest");
            // A full chest takes its 10 waves, so 12 - 10 = 2 carries over toward the next one.
            Assert.Equal(2, Save.freeScoreChestWaveNb);
            Assert.NotEqual(CHEST_DRAW_STATE.IDLE, ChestManager.main.drawingState);
            OpenChestToTheEnd(game);

            // The day's first sync gave five ads.
            Assert.Equal(5, Save.freeDiamondsNumber);
            // The ad button stays visible while free ads remain.
            Assert.True(FreeChestsMenu.main.adGo.activeSelf);
            game.Do("click button:Ad Button");
            // One ad pays 2 diamonds and uses one of the day's five, so 5 becomes 4.
            Assert.Equal(2, Save.diamonds);
            Assert.Equal(4, Save.freeDiamondsNumber);
            Assert.Equal("2", Shown("Diamonds"));
        }
    }

    // ---------------------------------------------------------------- 5. VIP

    [Fact]
    public void VipShowsTheLevelAndProgressAndPaysEachLevelOnce()
    {
        using (PlayPath game = ToMain())
        {
            // 650 diamonds bought: level 1 takes 100, level 2 another 500, and 50 go toward level 3's 1000.
            Save.VIPDiamonds = 650;
            // RefreshInfo derives the level from VIPDiamonds, so the save's level follows the
            // amount written above.
            game.Do("click MainVIP.RefreshInfo");
            Assert.Equal(2, Save.VIPLevel);
            Assert.Equal("VIP.2", Shown("VIP Level"));
            // The tip shows while some reached level's reward is unclaimed, and it offers the
            // lowest one, level 1, first.
            Assert.True(MainVIP.main.tipObj.activeSelf);
            Assert.EndsWith("VIP1", Shown("VIP Reward Text"));

            game.Do("click MainVIP.OpenVIP");
            // The window needs a moment to open before its labels are read.
            game.Do("wait 1");
            Assert.Equal("VIP.2", Shown("VIP Left Level"));
            Assert.Equal("VIP.3", Shown("VIP Right Level"));
            // 650 - 100 - 500 = 50 diamonds counted toward level 3's 1000.
            Assert.Equal("50/1000", Shown("VIP Progress"));
            game.Do("click MainVIP.CloseVIP");

            // Level 1's reward is 500 gold. VIPHadReward[1] becomes 2, which marks that level as
            // paid.
            game.Do("click button:VIP Get Reward");
            Assert.Equal(500, Save.gold);
            Assert.Equal(2, Save.VIPHadReward[1]);
            // A reward also opens a chest, which must be closed before the next reward can be
            // taken.
            OpenChestToTheEnd(game);
            // Closing the chest shows the next level's reward.
            Assert.True(MainVIP.main.tipObj.activeSelf);
            game.Do("click button:VIP Get Reward");
            // Level 2 adds 1000 gold: 500 + 1000 = 1500.
            Assert.Equal(1500, Save.gold);
            Assert.Equal(2, Save.VIPHadReward[2]);
            OpenChestToTheEnd(game);

            // With both reached levels paid, the tip is hidden and its button is gone, so a
            // further click pays nothing.
            Assert.False(MainVIP.main.tipObj.activeSelf);
            Assert.Contains("no live button", game.Do("click button:VIP Get Reward"));
            Assert.Equal(1500, Save.gold);
        }
    }

    // ---------------------------------------------------------------- 6. skills

    [Fact]
    public void ASkillIsUnlockedThenUpgradedWithShardsAndShortShardsAreRefused()
    {
        using (PlayPath game = ToMain())
        {
            // The freeze skill (shard 29): 10 shards unlock it, 20 more take it to level 2.
            Save.shardsNumber[29] = 35;
            game.Do("click OptionsManager.Select 3");
            // newNB counts cards that can act. 35 shards is enough to unlock, so one card counts
            // and the skill badge is up.
            Assert.Equal(1, SkillItemContainer.main.newNB);
            Assert.True(OptionsManager.main.optionInfos[(int)BarType.Skill].newTip.activeSelf);
            // Skill id 4 is the card fed by shard 29.
            Assert.Equal(SkillItem.SKILL_STATE.READY_TO_UNLOCK, Item<SkillItem>(s => s.skill.id == 4).skillState);

            int saves = game.Saves;
            // The click must succeed: an empty reply means the button was live.
            Assert.Equal("", game.Do("click button:Skill Button"));
            // The unlock's save must be answered before the upgrade sends its own.
            Settle(game);
            Assert.Equal(1, Save.skillsLevel[4]);
            // Unlocking takes 10 of the 35 shards, leaving 25, which still covers the 20 for level
            // 2, so the card still counts in newNB.
            Assert.Equal(25, Save.shardsNumber[29]);
            Assert.Equal(1, SkillItemContainer.main.newNB);

            game.Do("click button:Skill Button");
            Assert.Equal(2, Save.skillsLevel[4]);
            // 25 - 20 = 5, which is below the next cost, so newNB drops to 0 and the badge goes
            // down.
            Assert.Equal(5, Save.shardsNumber[29]);
            Assert.Equal(0, SkillItemContainer.main.newNB);
            Assert.False(OptionsManager.main.optionInfos[(int)BarType.Skill].newTip.activeSelf);
            // The card shows owned shards over the next level's need: 5 of 40.
            Assert.Equal("5/40", Item<SkillItem>(s => s.skill.id == 4).progressLabel.text);

            // Short of shards the card shows its progress, with no button and no "upgrade" label.
            Assert.Contains("no live button", game.Do("click button:Skill Button"));
            Assert.DoesNotContain(Localization.Get("UPGRADE"), game.Do("show"));
            Assert.Equal(2, Save.skillsLevel[4]);
            Assert.Equal(5, Save.shardsNumber[29]);

            ActionResult loaded = SavedThenLoaded(game, saves);
            // Skill 4 is saved at level 2, next to the other entries as they stand in the save.
            Assert.Equal("1,1,1,1,2,0", loaded.Get<string>("SkillsLevel"));
            Assert.Equal("5", loaded.Get<string>("ShardsNumber").Split(',')[29]);
        }
    }

    // ---------------------------------------------------------------- 7. skins

    [Fact]
    public void ASkinIsUnlockedWithItsFullShardsThenEquipped()
    {
        using (PlayPath game = ToMain())
        {
            // Full shards for the spiked ball (shard 6) and the police animals (shard 22).
            Save.shardsNumber[6] = 20;
            // A shardsState of 1 marks the shards as full, which is what makes a skin card ready
            // to unlock.
            Save.shardsState[6] = 1;
            Save.shardsNumber[22] = 20;
            Save.shardsState[22] = 1;
            game.Do("click OptionsManager.Select 4");
            // Both full skins count, so two cards are ready.
            Assert.Equal(2, OrnamentItemContainer.main.newNB);

            int saves = game.Saves;
            // Ball cards are told apart by their place under their parent; place 6 is the card for
            // shard 6.
            OrnamentItem ball = Item<OrnamentItem>(o => o.skinType == SKIN_TYPE.Ball && o.transform.GetSiblingIndex() == 6);
            // The first press unlocks the skin, and the second press on the same card equips it.
            // Settle keeps their saves from overlapping.
            ball.mainButton.onClick.Invoke();
            Settle(game);
            Assert.Equal(1, Save.ballSkinUnlocked[6]);
            Assert.Equal(OrnamentItem.SKIN_STATE.UNLOCKED, ball.skinState);
            ball.mainButton.onClick.Invoke();
            Settle(game);
            Assert.Equal(6, Save.ballSkinEquipped);
            Assert.Equal(OrnamentItem.SKIN_STATE.UNLOCKED, OrnamentItemContainer.main.ballRectTran.GetChild(0).GetComponent<OrnamentItem>().skinState);

            // The animal cards live on panel 1, which must be shown before they are pressed.
            game.Do("click OrnamentItemContainer.SelectPanel 1");
            // The position in FindObjectsOfType's array is what the "OrnamentItem#N" command uses
            // to pick the card.
            int animal = IndexOf<OrnamentItem>(o => o.skinType == SKIN_TYPE.Animal && o.transform.GetSiblingIndex() == 1);
            game.Do("click OrnamentItem#" + animal + ".ButtonClick");
            Settle(game);
            game.Do("click OrnamentItem#" + animal + ".ButtonClick");
            // As with the ball, the first press unlocks and the second equips. When both skins are
            // done, no card is left counted as new.
            Assert.Equal(1, Save.animalSkinUnlocked[1]);
            Assert.Equal(1, Save.animalSkinEquipped);
            Assert.Equal(0, OrnamentItemContainer.main.newNB);

            // The battle loads the equipped skins from the save.
            ActionResult loaded = SavedThenLoaded(game, saves);
            Assert.Equal(6, loaded.Get<int>("BallSkinEquipped"));
            Assert.Equal(1, loaded.Get<int>("AnimalSkinEquipped"));
        }
    }

    // ---------------------------------------------------------------- 8. pre-match props

    [Fact]
    public void APropIsBoughtWithGoldForTheNextBattleAndShortGoldIsRefused()
    {
        using (PlayPath game = ToMain())
        {
            Save.gold = 1000;
            int saves = game.Saves;
            // Place 0 is the first prop card. Its "already used" label is hidden until the prop is
            // bought.
            BuffItem time = Item<BuffItem>(b => b.transform.GetSiblingIndex() == 0);
            Assert.False(time.alreadyUseLabel.gameObject.activeInHierarchy);
            time.button.onClick.Invoke();
            // The prop costs 500: 1000 - 500 = 500. itemsPurchase marks the first of the two props
            // as bought, and the spent gold counts toward the money quest.
            Assert.Equal(500, Save.gold);
            Assert.Equal(new[] { 1, 0 }, Save.itemsPurchase);
            Assert.True(time.alreadyUseLabel.gameObject.activeInHierarchy);
            Assert.Equal(500, Save.questProgress[QUEST_TYPE.USE_MONEY]);

            // The second prop costs more than the 500 left, so the press shows a tip and leaves
            // the purchases and gold as they were.
            Item<BuffItem>(b => b.transform.GetSiblingIndex() == 1).button.onClick.Invoke();
            Assert.Equal(Localization.Get("NOT_ENOUGH_GOLD"), Tip);
            Assert.Equal(new[] { 1, 0 }, Save.itemsPurchase);
            Assert.Equal(500, Save.gold);

            // Purchases are saved as comma-separated flags, one per prop.
            Assert.Equal("1,0", SavedThenLoaded(game, saves).Get<string>("ItemsPurchase"));

            // The next battle takes the bought prop's seconds onto every round.
            game.Do("click MainScene.StartGame");
            // The battle scene is "Demo 2"; BallBuff only exists there.
            Assert.True(RunUntil(() => EngineHost.ActiveScene == "Demo 2" && BallBuff.main != null, 10f));
            // Only the first prop was bought, so the round time gains its function value while the
            // coin multiplier stays 1.
            Assert.Equal(Data.main.propsList[0].function, BallBuff.main.roundTimeAdd);
            Assert.Equal(1f, BallBuff.main.addtiveCoin);

            // The battle used the prop up: back in the menu its card offers it again.
            Assert.Equal(new[] { 0, 0 }, Save.itemsPurchase);
            game.Do("click GameSetting.BackMenu");
            // Returning to the menu rebuilds the prop cards, so the test waits until one exists
            // again.
            Assert.True(RunUntil(() => game.Scene == "Main" && UnityEngine.Object.FindObjectOfType<BuffItem>() != null, 20f));
            Assert.True(Item<BuffItem>(b => b.transform.GetSiblingIndex() == 0).buyPanel.activeSelf);
        }
    }

    // ---------------------------------------------------------------- 9. daily quests

    [Fact]
    public void AQuestCountsIsCompletedThroughItsCardAndTheStarsPayTheirBonus()
    {
        using (PlayPath game = ToMain())
        {
            // Four tiers already claimed today; the fifth star pays 5 diamonds.
            Save.questState = new[] { 1, 1, 1, 1, 0, 0, 0 };
            game.Do("click QuestsManager.UpdateCard");
            // The argument is the quest's index; this raises quest 4's progress by one, which
            // meets its first tier.
            game.Do("click QuestsManager.UpdateQuest 4");
            Assert.Equal(1, Save.questProgress[4]);
            Assert.True(QuestsManager.main.qc[4].getButton.activeSelf);

            int saves = game.Saves;
            game.Do("click button:Quest 4 Get");
            // The quest's tier pays 100 gold, and the fifth star adds 5 diamonds.
            Assert.Equal(100, Save.gold);
            Assert.Equal(5, Save.diamonds);
            Assert.Equal(1, Save.questState[4]);
            Assert.Equal("×5", Shown("Stars 3"));
            Assert.False(QuestsManager.main.qc[4].getButton.activeSelf);
            // The first tier is claimed, so the card now shows progress toward the next target, 3.
            Assert.Equal("1/3", QuestsManager.main.qc[4].progressText.text);

            ActionResult loaded = SavedThenLoaded(game, saves);
            Assert.Equal("1,1,1,1,1,0,0", loaded.Get<string>("QuestState"));
            Assert.Equal(100, loaded.Get<int>("Gold"));
        }
    }

    // ---------------------------------------------------------------- 10. ranking

    [Fact]
    public void TheRankingIsFilledInScoreOrderWithThePlayersRank()
    {
        // Two other accounts' best scores, kept by the server.
        using (PlayPath game = ToMain(server => System.IO.File.WriteAllText(server.StoreFile,
            "{'Ranking': [{'Id': -1, 'UserName': 'alice', 'Score': 900}, {'Id': -2, 'UserName': 'bob', 'Score': 100}]}")))
        {
            // 500 falls between the two stored scores, so the player should be second of three.
            Save.highScore = 500;
            // Only the actions sent after this count are checked below.
            int answered = game.Actions.Count;

            game.Do("click OptionsManager.Select 0");
            RankingItemContainer ranking = RankingItemContainer.main;
            Assert.True(RunUntil(() => ranking.tranList.Count == 3, 5f));
            // The panel sends 1020 and then 1019, in that order.
            Assert.Equal(new[] { 1020, 1019 }, game.Actions.Skip(answered).ToArray());
            Assert.False(ranking.loading.activeSelf);
            // The player's row sits among the stored accounts, sorted by score from highest to
            // lowest.
            Assert.Equal(new[] { "alice", Save.userName, "bob" }, ranking.tranList.Select(t => t.GetComponent<RankingItem>().nameLabel.text).ToArray());
            Assert.Equal(new[] { "900", "500", "100" }, ranking.tranList.Select(t => t.GetComponent<RankingItem>().scoreLabel.text).ToArray());
            Assert.Equal(Save.userName, ranking.myRankingItem.nameLabel.text);
            // rankIconSprite is zero-based, so index 1 is the icon for second place.
            Assert.Same(ranking.myRankingItem.rankIconSprite[1], ranking.myRankingItem.rankIcon.sprite);

            // Renamed, the player keeps one line, under the new name.
            Save.diamonds = 20;
            game.Do("click button:Rename Button");
            game.Do("type ChangeNameIcon.renameInputField Rena");
            game.Do("click button:Rename Ok");
            Assert.True(RunUntil(() => ranking.myRankingItem.nameLabel.text == "Rena", 5f));
            // Two frames let the list rebuild after the rename before its rows are read again.
            game.Frames(2);
            Assert.Equal(new[] { "alice", "Rena", "bob" }, ranking.tranList.Select(t => t.GetComponent<RankingItem>().nameLabel.text).ToArray());
        }
    }

    // ---------------------------------------------------------------- 11. profile

    [Fact]
    public void RenameCostsDiamondsAndRefusesAnEmptyNameAndAvatarsArePickedOrBought()
    {
        using (PlayPath game = ToMain())
        {
            game.Do("type ChangeNameIcon.renameInputField Alexander");
            game.Do("click ChangeNameIcon.Rename");
            // A new account has no diamonds, so renaming is refused with a tip.
            Assert.Equal(Localization.Get("NOT_ENOUGH_DIAMS"), Tip);
            game.Do("click button:Tip Ok");

            Save.diamonds = 100;
            // "type" with no text leaves the field empty.
            game.Do("type ChangeNameIcon.renameInputField");
            game.Do("click ChangeNameIcon.Rename");
            // An empty name is refused even when the diamonds are there.
            Assert.Equal(Localization.Get("NOTICE_NAME_CANT_BE_EMPTY"), Tip);
            game.Do("click button:Tip Ok");

            int saves = game.Saves;
            game.Do("click button:Rename Button");
            game.Do("type ChangeNameIcon.renameInputField Alexander");
            game.Do("click button:Rename Ok");
            // The rename costs 20: 100 - 20 = 80.
            Assert.Equal(80, Save.diamonds);
            // "Alexander" is cut to its first five letters, and the label and the save agree.
            Assert.Equal("Alexa", Save.userName);
            Assert.Equal("Alexa", Shown("Player Name"));
            Assert.False(ChangeNameIcon.main.renamaeGo.activeSelf);
            // The rename's save must be answered before the icon purchases below send theirs.
            Settle(game);

            // Icon 1 is locked until its ball skin is; icon 0 is the player's own.
            game.Do("click button:Change Icon Button");
            game.Do("click ChangeNameIcon.ChangeIcon 1");
            // A locked icon shows a tip and leaves userIcon at 0.
            Assert.Equal(Localization.Get("NEED_UNLOCK_BALL_SKIN"), Tip);
            game.Do("click button:Tip Ok");
            Assert.Equal(0, Save.userIcon);

            // Icon 26 is sold for 30 diamonds: the notice's submit button buys it.
            game.Do("click ChangeNameIcon.ChangeIcon 26");
            game.Do("click button:Tip Submit");
            game.Do("click button:Tip Cancel");
            // 80 - 30 = 50. The icon is equipped and unlocked, and the window closes.
            Assert.Equal(50, Save.diamonds);
            Assert.Equal(26, Save.userIcon);
            Assert.False(ChangeNameIcon.main.changeIconGo.activeSelf);
            Assert.NotEqual(0, Save.unlockHeadIcon[26]);
            // unlockHeadIcon has one entry per head icon in the data.
            Assert.Equal(Save.unlockHeadIcon.Count, Data.main.headIcon.Count);
            game.Do("click button:Change Icon Button");
            game.Do("click ChangeNameIcon.ChangeIcon 0");
            Assert.Equal(0, Save.userIcon);
            game.Do("click button:Change Icon Button");
            // An icon already bought is picked again for free: the diamonds stay at 50.
            game.Do("click ChangeNameIcon.ChangeIcon 26");
            Assert.Equal(26, Save.userIcon);
            Assert.Equal(50, Save.diamonds);

            // Icon 27 costs 50: bought; icon 29 costs 40: refused.
            Settle(game);
            game.Do("click button:Change Icon Button");
            game.Do("click ChangeNameIcon.ChangeIcon 27");
            game.Do("click button:Tip Submit");
            game.Do("click button:Tip Cancel");
            // 50 - 50 = 0.
            Assert.Equal(0, Save.diamonds);
            game.Do("click button:Change Icon Button");
            game.Do("click ChangeNameIcon.ChangeIcon 29");
            // Icon 29's 40 diamonds cannot be paid from 0, so it stays locked.
            game.Do("click button:Tip Submit");
            // The offer stays open under the answer.
            Assert.EndsWith("\n" + Localization.Get("NOT_ENOUGH_DIAMS"), Tip);
            Assert.Equal(0, Save.unlockHeadIcon[29]);

            ActionResult loaded = SavedThenLoaded(game, saves);
            Assert.Equal("Alexa", loaded.Get<string>("UserName"));
            Assert.Equal(27, loaded.Get<int>("UserIcon"));
        }
    }

    [Fact]
    public void AGuestNameIsRenamedForFree()
    {
        // No setup delegate is given, so this account does not go through ToMain's fixed date.
        using (PlayPath game = new PlayPath())
        {
            // A guest account, as "play as a guest" makes it, brought to "Main".
            RunUntil(() => !game.User.loadingGo.activeSelf, 3f);
            game.Do("click UserManager.DeviceRegister");
            Assert.True(RunUntil(() => game.User.fastLoginTipGo.activeSelf, 5f));
            game.Do("click UserManager.Guide false");
            // A guest account takes the whole path to the menu, so up to 60 seconds are allowed.
            Assert.True(RunUntil(() => ChangeNameIcon.main != null, 60f));
            // For this account the rename shows a price of 0, and the name below changes without
            // taking any diamonds.
            Assert.Equal("0", ChangeNameIcon.main.renamePriceText.text);
            game.Do("type ChangeNameIcon.renameInputField Snow");
            game.Do("click ChangeNameIcon.Rename");
            Assert.Equal("Snow", Save.userName);
            Assert.Equal(0, Save.diamonds);
        }
    }

    // ---------------------------------------------------------------- 12. settings

    [Fact]
    public void SettingsSwitchSoundMusicShadowAndVibrateSetTheControlAndLogOut()
    {
        using (PlayPath game = ToMain())
        {
            // The shadow preference is written before the panel opens, so the panel reads it.
            PlayerPrefs.SetInt("ShadowSetting", 1);
            game.Do("click OptionsManager.Select -1");
            Assert.True(MainSetting.main.musicToggle.isOn);

            // Each toggle is tapped once, switching it from its starting state.
            foreach (string toggle in new[] { "MusicToggle", "SoundToggle", "VibrateToggle", "ShadowToggle" })
            {
                game.Do("touch Toggle@" + toggle + " down 0 0");
                game.Do("touch Toggle@" + toggle + " up 0 0");
            }
            // Switching music and sound off stores 1 in each preference and disables them in
            // SoundManager.
            Assert.Equal(1, PlayerPrefs.GetInt("Music"));
            Assert.False(SoundManager.main.GetBGMEnabled());
            Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
            Assert.False(SoundManager.main.GetSoundEnabled());
            Assert.Equal(1, Save.shake);
            Assert.Equal(0, PlayerPrefs.GetInt("Shadow"));
            Assert.Equal("on", PlayerPrefs.GetString("Shadow"));
            // The volume is read after a second has passed, by which time the music is silent.
            game.Do("wait 1");
            Assert.Equal(0f, SoundManager.main.bgmAudioSource.volume);

            game.Do("click button:Pad Control");
            // The chosen control is both stored in the preferences and held by the settings
            // screen.
            Assert.Equal((int)ControlType.Pad, PlayerPrefs.GetInt("ControlType"));
            Assert.Equal(ControlType.Pad, MainSetting.main.controlType);

            // A registered account offers logout, not binding.
            Assert.Contains("no live button", game.Do("click button:Bind Button"));
            game.Do("click button:Exit Button");
            Assert.True(RunUntil(() => game.Scene == "Login", 5f));
            // Logging out returns to Login and sends action 1007.
            Assert.Contains(1007, game.Actions);
        }
    }

    // ---------------------------------------------------------------- the rules the jobs rest on

    [Fact]
    public void VipLevelsDiscountChestAndPropPrices()
    {
        using (PlayPath game = ToMain())
        {
            // 100 VIP diamonds is exactly level 1's threshold.
            Save.VIPDiamonds = 100;
            game.Do("click MainVIP.RefreshInfo");
            Assert.Equal(1, Save.VIPLevel);
            game.Do("click OptionsManager.Select 1");
            game.Do("click MainStore.SelectPanel 1");
            // Level 1 pays 95% of the list price, rounded down.
            Assert.Equal("950", Shown("GOLD_CHEST Price"));
            // Each price is the list price times 95%, rounded down; for example, 1000 becomes 950.
            Assert.Equal("4275", Shown("GOLD_CHEST_X5 Price"));
            Assert.Equal("57", Shown("DIAM_CHEST Price"));
            Assert.Equal("256", Shown("DIAM_CHEST_X5 Price"));

            // Exactly the discounted price, so the purchase leaves 0 diamonds.
            Save.diamonds = 57;
            game.Do("touch StoreTreasure@DIAM_CHEST down 0 0");
            game.Do("touch StoreTreasure@DIAM_CHEST up 0 0");
            Assert.Equal(0, Save.diamonds);
            OpenChestToTheEnd(game);

            game.Do("click OptionsManager.Select 2");
            // The two prop cards, ordered by their place, also show discounted prices; the
            // 500-gold prop becomes 475.
            Assert.Equal(new[] { "475", "760" }, UnityEngine.Object.FindObjectsOfType<BuffItem>().OrderBy(b => b.transform.GetSiblingIndex()).Select(b => b.costMoneyLabel.text).ToArray());
        }
    }

    [Fact]
    public void EachShardCountsOneUntilItsSkinIsFullThenItIsSold()
    {
        using (PlayPath game = ToMain())
        {
            // The watermelon chest gives three watermelon shards (shard 2, 30 needed, sold for 50 gold once full).
            Save.shardsNumber[2] = 28;
            // Draw is called directly, without a purchase, so no price is taken.
            game.Do("click ChestManager.Draw WATERMELON_CHEST");
            OpenChestToTheEnd(game);
            Assert.Equal(30, Save.shardsNumber[2]);
            // Reaching 30 marks the shards as full and raises the skin badge.
            Assert.Equal(1, Save.shardsState[2]);
            Assert.Equal(50, Save.gold);
            Assert.True(OptionsManager.main.optionInfos[(int)BarType.Ornament].newTip.activeSelf);
        }
    }

    [Fact]
    public void QuestTiersPayInTurnUntilTheQuestIsCompleted()
    {
        using (PlayPath game = ToMain())
        {
            // Kill 50, 150, 300 animals: 100 gold, 200 gold, then 5 diamonds.
            int[] progress = { 50, 100, 150 };
            for (int tier = 0; tier < 3; tier++)
            {
                // Called directly, so each tier's progress is met before its Get button is
                // pressed.
                QuestsManager.main.UpdateQuest(0, progress[tier]);
                game.Do("click button:Quest 0 Get");
            }
            // 100 + 200 gold from the first two tiers, and 5 diamonds from the third.
            Assert.Equal(300, Save.gold);
            Assert.Equal(5, Save.diamonds);
            Assert.Equal(3, Save.questState[0]);
            Assert.Equal(Localization.Get("COMPLETED"), QuestsManager.main.qc[0].getButtonText.text);
            // Once all three tiers are claimed, the button reads "completed" and can no longer be
            // pressed.
            Assert.False(QuestsManager.main.qc[0].button.interactable);
        }
    }

    [Fact]
    public void TimersRunFromTheServersDate()
    {
        using (PlayPath game = ToMain())
        {
            // The quests renew at the server's midnight: six hours after 18:00.
            game.Do("wait 1");
            Assert.Equal("6" + Localization.Get("H") + "0" + Localization.Get("M") + Localization.Get("RENEW"), Shown("Quests Refresh"));

            // Gold chest collected 3 seconds short of its six hours, diamond chest just now; a new day's quests.
            Save.freeGoldChestTimer = Evening.AddSeconds(3 - GameGrobal.freeGoldChestTime).Ticks.ToString();
            Save.freeDiamondChestTimer = Evening.Ticks.ToString();
            Save.freeDiamondsTimer = "2030313";
            Save.freeDiamondsNumber = 0; // yesterday's free ads used up
            // Progress left over from before should be cleared when the day's quests are renewed.
            Save.questProgress[2] = 7;
            // Reloading Main makes the menu read the server's time again, along with the timers
            // just written.
            SceneManager.LoadScene("Main");
            game.Frames(2);
            Assert.True(RunUntil(() => FreeChestsMenu.main.getTimeSuccess, 5f));
            game.Frames(1);
            // The diamond chest was collected at the server's current time, so it shows nearly its
            // full wait, in hours and minutes.
            Assert.Equal("22" + Localization.Get("H") + "59" + Localization.Get("M"), FreeChestsMenu.main.freeChestTimeTexts[1].text);
            // 3 seconds are still left on the gold chest, so its button stays off.
            Assert.False(FreeChestsMenu.main.chestButtons[0].interactable);
            Assert.Equal(0, Save.questProgress[2]);
            // The new day refills the free ads to five, so the ad button shows again.
            Assert.Equal(5, Save.freeDiamondsNumber);
            Assert.True(FreeChestsMenu.main.adGo.activeSelf);

            // Four seconds cover the 3 that remained, so the gold chest turns ready and shows GET.
            game.Do("wait 4");
            Assert.True(FreeChestsMenu.main.chestButtons[0].interactable);
            Assert.Equal(Localization.Get("GET"), FreeChestsMenu.main.freeChestTimeTexts[0].text);
        }
    }
}
