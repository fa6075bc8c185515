/*
 * Shows one buyable prop in a horizontal shop row: its icon, localized name and description, and a
 * price discounted by the current VIP level. InitInfo fills the card once, and RefreshItemInfo and
 * Enable re-sync it with the saved purchase state. A bar click spends gold through Bought, then
 * asks BuffItemContainer to refresh the other cards. ClickInfo and ClickReturn only set flags;
 * Update then slides the card's inner content between its resting height and an info page
 * scrollLength above it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffItem : MonoBehaviour
{
	public enum BUFF_STATE { DEFAULT, BOUGHT, NOMONEY }
	private int id;
	public bool isFirstPage = true;
	private Prop propData;

	public Image bg;
	public Sprite idleBG, equippedBG;

	public GameObject usePanel;
	public GameObject buyPanel;

	public Image itemIMG, itemIMG2;
	public Text itemDisplayNameLabel;
	public Text itemDisplayDescriptionLabel;
	public Text alreadyUseLabel;

	public Image barIMG;
	public Text costMoneyLabel;
	public Button button;
	public GameObject cross;

	/// <summary>
	/// Set by ClickInfo and ClickReturn; Update clears it once the slide reaches its target.
	/// </summary>
	public bool isNeedToUpdate;
	public BUFF_STATE buffState;

	public RectTransform scrollTransform;
	public float scrollLength;
	public float scrollOffset;

	bool isInit;
	private void Start()
	{
		SetHighLightActive(false);
	}

	/// <summary>
	/// Runs only on the first call; later calls with another index are ignored, so a card keeps the
	/// prop it was first given.
	/// </summary>
	public void InitInfo(int index)
	{
		if (!isInit)
		{
			id = index;
			propData = Singleton<Data>.main.propsList[id];
			itemIMG.sprite = Helper.SpriteLoader(string.Format("Prop/{0}", "UI_PROP_" + index));
			itemIMG2.sprite = Helper.SpriteLoader(string.Format("Prop/{0}", "UI_PROP_" + index));
			// The shown price is the base price times the VIP discount, floored: a price of 500
			// with a discount of 0.8 shows 400. Bought recomputes the same value, so the label and
			// the charge match.
			costMoneyLabel.text = Mathf.FloorToInt(propData.price * Singleton<MainVIP>.main.GetCurrentVIPInfo().propDiscount).ToString();
			itemDisplayNameLabel.text = Localization.Get(propData.name);
			itemDisplayDescriptionLabel.text = Localization.Get(propData.tipInfo);
			alreadyUseLabel.text = Localization.Get("BOUGHT");
			// The content's y at init becomes the first-page position that Update returns to.
			scrollOffset = scrollTransform.localPosition.y;
			RefreshItemInfo();
			isInit = true;
		}
	}

	public void RefreshItemInfo()
	{
		costMoneyLabel.text = Mathf.FloorToInt(propData.price * Singleton<MainVIP>.main.GetCurrentVIPInfo().propDiscount).ToString();
		// A bought item gets its button disabled; an unbought item's button is left as it is.
		bool bought = IsBought();
		if (bought)
		{
			SetButtonUseable(false);
		}
		UseItem(bought);
	}

	public void BarClick()
	{
		Bought();
	}

	public void Enable()
	{
		if (isInit)
		{
			RefreshItemInfo();
		}
	}

	private void SetButtonUseable(bool active)
	{
		button.interactable = active;
		barIMG.color = active ? Color.white : new Color(0.427f, 0.427f, 0.427f, 1.0f);
		cross.SetActive(!active);
	}

	private void SetHighLightActive(bool active)
	{
	}

	private bool IsBought()
	{
		// Purchase state is looked up by the card's position among its siblings, not by id; a
		// stored 1 means bought.
		return Singleton<GameSave>.main.itemsPurchase[transform.GetSiblingIndex()].Equals(1);
	}

	private void Bought()
	{
		int cost = Mathf.FloorToInt(propData.price * Singleton<MainVIP>.main.GetCurrentVIPInfo().propDiscount);
		// With too little gold nothing is spent or saved, and only a tip is shown.
		if (Singleton<GameSave>.main.gold >= cost)
		{
			UseItem(true);
			SetButtonUseable(false);
			Singleton<GameSave>.main.gold -= cost;
			Singleton<QuestsManager>.main.UpdateQuest(QUEST_TYPE.USE_MONEY, cost);
			Singleton<GameSave>.main.itemsPurchase[transform.GetSiblingIndex()] = 1;
			Singleton<MainScene>.main.RefreshCoin();
			// Refreshes every other card, which re-reads its own purchase state and price.
			Singleton<BuffItemContainer>.main.ChooseItem(id);
			Singleton<SoundManager>.main.PlaySound(PlaySoundType.UpgradeEquipment);
		}
		else
		{
			Singleton<MainTip>.main.Tip(Localization.Get("NOT_ENOUGH_GOLD"));
		}
	}

	private void UseItem(bool use)
	{
		usePanel.SetActive(use);
		buyPanel.SetActive(!use);
	}

	public void ClickInfo()
	{
		Singleton<BuffItemContainer>.main.SetOpenInfoBuff(this);
		isNeedToUpdate = true;
		isFirstPage = false;
	}

	public void ClickReturn()
	{
		isNeedToUpdate = true;
		isFirstPage = true;
	}

	void Update()
	{
		if (isNeedToUpdate)
		{
			if (isFirstPage)
			{
				// Within 5 units the position snaps exactly to the target and the slide stops.
				// Farther away it moves 7×deltaTime of the remaining distance each frame, so the
				// motion eases out.
				if (Mathf.Abs(scrollTransform.localPosition.y - scrollOffset) < 5f)
				{
					scrollTransform.localPosition = new Vector3(scrollTransform.localPosition.x, (scrollOffset), scrollTransform.localPosition.z);
					isNeedToUpdate = false;
				}
				else
				{
					scrollTransform.localPosition = Vector3.Lerp(scrollTransform.localPosition, new Vector3(scrollTransform.localPosition.x, (scrollOffset), scrollTransform.localPosition.z), Time.deltaTime * 7f);
				}
			}
			else
			{
				if (Mathf.Abs(scrollTransform.localPosition.y - scrollOffset - scrollLength) < 5f)
				{
					scrollTransform.localPosition = new Vector3(scrollTransform.localPosition.x, scrollOffset + scrollLength, scrollTransform.localPosition.z);
					isNeedToUpdate = false;
				}
				else
				{
					scrollTransform.localPosition = Vector3.Lerp(scrollTransform.localPosition, new Vector3(scrollTransform.localPosition.x, scrollOffset + scrollLength, scrollTransform.localPosition.z), Time.deltaTime * 7f);
				}
			}
		}
	}
}
