// Pieces that the scene builders add: the chest opening of "Main"'s store and free chests, which a full score chest draws
// through on "Demo 2"'s result too, and the tutorial entry of "Main"'s settings.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // The chest opening's panels, over the scene's canvas.
        internal static void AddChestOpening(Transform canvas)
        {
            ChestManager chests = Kit.Add<ChestManager>("ChestManager", null);
            chests.background = Kit.Make("Chest Background", canvas, typeof(RectTransform));
            chests.background.SetActive(false);
            chests.chestPanel = Kit.Make("Chest Panel", canvas, typeof(RectTransform), typeof(ChestPanel));
            chests.chestPanel.SetActive(false);
            chests.chestImage = Kit.Add<Image>("Chest Image", chests.chestPanel.transform);
            chests.chestImages = Kit.BlankSprites("Chest", Enum.GetValues(typeof(CHEST_TYPES)).Length);
            // The chest's clip (trigger "Go") ends by handing over to the shards.
            chests.animator = chests.chestPanel.AddComponent<Animator>();
            Animator.RegisterEvents(chests.chestPanel, "Go", (1f, "EndOfAnimation"));
            chests.shardPanel = Kit.Make("Shard Panel", canvas, typeof(RectTransform));
            chests.shardPanel.SetActive(false);
            chests.shardCards = new[] { MainMenuScene.shardCard };
            chests.closeButton = Kit.Make("Chest Close", canvas, typeof(RectTransform));
            chests.closeButton.SetActive(false);
            Kit.Button(chests.closeButton, () => ChestManager.main.CloseShardUI());
            chests.closeButtonLabel = Kit.Label("Chest Close Label", chests.closeButton.transform, "");
        }

        // The settings' tutorial entry: a button that plays the guide again.
        internal static void AddTutorialEntry(Transform settingPanel)
        {
            Tutorial tutorial = Kit.Make("Tutorial Button", settingPanel, typeof(RectTransform), typeof(Image), typeof(Button), typeof(Tutorial)).GetComponent<Tutorial>();
            tutorial.bg = tutorial.GetComponent<Image>();
            tutorial.text = Kit.Label("Tutorial Text", tutorial.transform, "");
            tutorial.GetComponent<Button>().onClick.AddListener(tutorial.Click);
        }
    }
}
