/*
 * A store chest button. Awake looks up the chest data for its type and localises the title. A
 * click charges the VIP-discounted price in gold or diamonds, updates quest progress and hands the
 * draw to ChestManager, and RefreshInfo shows that same discounted price.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StoreTreasure : MonoBehaviour, IPointerClickHandler
{
    public CHEST_TYPES treasureType;
    public Text title;
    public Text priceText;
    private Chest chestInfo;

    private void Awake()
    {
        chestInfo = Singleton<Data>.main.chestsList[(int)treasureType];
        title.text = Localization.Get(chestInfo.name);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(chestInfo.currency == Currency.Gold)
        {
            // Cost is the list price times the VIP discount factor, rounded down. Example: 100 at
            // 0.9 costs 90.
            int cost = Mathf.FloorToInt(chestInfo.price * Singleton<MainVIP>.main.GetCurrentVIPInfo().buyChestDiscount);
            if (Singleton<GameSave>.main.gold >= cost)
            {
                Singleton<GameSave>.main.gold -= cost;
                // Quest 3 progress grows by the list price, not by the cost paid.
                Singleton<QuestsManager>.main.UpdateQuest(QUEST_TYPE.USE_MONEY, chestInfo.price);
                Singleton<MainScene>.main.RefreshCoin();
            }
            else
            {
                Singleton<MainTip>.main.Tip(Localization.Get("NOT_ENOUGH_GOLD"));
                // Without enough gold there is no draw and no quest progress.
                return;
            }
        }
        else if(chestInfo.currency == Currency.Diamonds)
        {
            int cost = Mathf.FloorToInt(chestInfo.price * Singleton<MainVIP>.main.GetCurrentVIPInfo().buyChestDiscount);
            if (Singleton<GameSave>.main.diamonds >= cost)
            {
                Singleton<GameSave>.main.diamonds -= cost;
                Singleton<MainScene>.main.RefreshCrystal();
            }
            else
            {
                Singleton<MainTip>.main.Tip(Localization.Get("NOT_ENOUGH_DIAMS"));
                return;
            }
        }
        else
        {
            // Any other currency does nothing.
            return;
        }

        // Every paid purchase counts one toward quest 4.
        Singleton<QuestsManager>.main.UpdateQuest(QUEST_TYPE.OPENED_CHEST, 1);
        Singleton<ChestManager>.main.Draw(treasureType);
    }

    public void RefreshInfo()
    {
        priceText.text = Mathf.FloorToInt(chestInfo.price * Singleton<MainVIP>.main.GetCurrentVIPInfo().buyChestDiscount).ToString();
    }
}
