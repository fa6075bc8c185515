/*
 * Builds one card in the skin collection for a single ball or animal skin, fills it from static
 * data and the saved game, and lets the player unlock or equip it. InitInfo binds the card to a
 * skin and runs Init once; Enable and the action methods later call RefreshInfo, which derives the
 * card's state from the save and redraws the buttons and progress bar to match. Equipping also
 * refreshes the card that was equipped before, which it finds through the container singleton.
 * Update slides an inner panel between the front page and the info page whenever a click sets
 * isNeedToUpdate.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OrnamentItem : MonoBehaviour
{
	/// <summary>
	/// Set by ClickInfo and ClickReturn, and cleared by Update once the panel has reached its
	/// target.
	/// </summary>
	public bool isNeedToUpdate;
	public bool isFirstPage = true;

	public SKIN_TYPE skinType;
	public SKIN_STATE skinState;

	private BallSkin ballSkin;
	private AnimalSkin animalSkin;
	private int skinId;

	private Shard shard;
	private int shardId;

	public Image bg;
	public GameObject imageEquipped;
	public Image itemIMG;
	public Image itemIMG2;
	public Text itemDisplayNameLabel;
	public Text itemDisplayDescriptionLabel;

	public GameObject progressDisplay;
	public Image progressBar;
	public Text progressLabel;
	public GameObject buttonDisplay;
	public Button mainButton;
	public Text buttonLabel;
	public GameObject whereButtonDisplay;
	public Text whereButtonLabel;
	public GameObject whereCoinChest;
	public GameObject whereDiamChest;
	public GameObject whereScoreChest;

	public RectTransform scrollTransform;
	/// <summary>
	/// Distance the scroll panel moves from its resting y to show the info page.
	/// </summary>
	public float scrollLength;
	/// <summary>
	/// Resting y of the scroll panel, captured in Init from its position at that time.
	/// </summary>
	public float scrollOffset;
	/// <summary>
	/// Guards Enable so that RefreshInfo never runs before InitInfo has loaded the skin data.
	/// </summary>
	private bool isInit;

	public enum SKIN_STATE
	{
		LOCKED,
		FULL,
		UNLOCKED,
		EQUIPPED
	}

	/// <summary>
	/// Remembers whether this card has already reported itself as new to the container, so repeated
	/// refreshes in the FULL state count it once.
	/// </summary>
	private bool isNewItem = false;

	/// <summary>
	/// The index selects the entry in the ball or animal skin list and also builds the sprite
	/// names; only the matching skin field is set, and later code picks it by skinType.
	/// </summary>
	public void InitInfo(SKIN_TYPE type, int index)
	{
		skinType = type;
		skinId = index;
		if (type == SKIN_TYPE.Animal)
		{
			animalSkin = Data.main.animalSkinsList[index];
		}
		else
		{
			ballSkin = Data.main.ballSkinsList[index];
		}
		Init();
		isInit = true;
	}

	void Init()
	{
		isNewItem = false;
		shardId = skinType == SKIN_TYPE.Ball ? ballSkin.shardId : animalSkin.shardId;
		shard = Data.main.shardsList[shardId];

		itemDisplayNameLabel.text = Localization.Get(skinType == SKIN_TYPE.Ball ? ballSkin.name : animalSkin.name);
		itemDisplayDescriptionLabel.text = Localization.Get(skinType == SKIN_TYPE.Ball ? ballSkin.tipInfo : animalSkin.tipInfo);

		if ((skinType == SKIN_TYPE.Ball ? ballSkin.quality : animalSkin.quality) == RARITY.ORDINARY)
		{
			whereButtonDisplay.SetActive(false);
		}
		else
		{
			whereButtonLabel.text = Localization.Get("WHERE?");
		}
		// Stored here so that Update can slide back to exactly this y.
		scrollOffset = scrollTransform.localPosition.y;

		if (skinType == SKIN_TYPE.Ball)
		{
			itemIMG.sprite = Helper.SpriteLoader(string.Format("Ball/{0}", "UI_BALL_" + skinId));
			itemIMG2.sprite = Helper.SpriteLoader(string.Format("Ball/{0}", "UI_BALL_" + skinId));
			bg.sprite = Helper.SpriteLoader("UI_IM_Card" + (int)ballSkin.quality);
		}
		else
		{
			itemIMG.sprite = Helper.SpriteLoader(string.Format("Animal/{0}", "UI_ANIMAL_" + skinId));
			itemIMG2.sprite = Helper.SpriteLoader(string.Format("Animal/{0}", "UI_ANIMAL_" + skinId));
			bg.sprite = Helper.SpriteLoader("UI_IM_Card" + (int)animalSkin.quality);
		}
		// Cards whose shard matches the shards of ball skins 11 or 2 hide both chest hints;
		// otherwise ORDINARY skins hide only the diamond chest hint.
		if (shard.id == Data.main.ballSkinsList[11].shardId || shard.id == Data.main.ballSkinsList[2].shardId)
		{
			whereCoinChest.SetActive(false);
			whereDiamChest.SetActive(false);
		}
		else if (skinType == SKIN_TYPE.Ball && ballSkin.quality == RARITY.ORDINARY || skinType == SKIN_TYPE.Animal && animalSkin.quality == RARITY.ORDINARY)
		{
			whereDiamChest.SetActive(false);
		}

		RefreshInfo();
	}

	public void Enable()
	{
		if (isInit)
		{
			RefreshInfo();
		}
	}

	/// <summary>
	/// States are tested in priority order: equipped, then unlocked (ORDINARY skins always count as
	/// unlocked), then FULL when the shard is marked complete in the save, else LOCKED.
	/// </summary>
	public void RefreshInfo()
	{
		if ((skinType == SKIN_TYPE.Ball ? GameSave.main.ballSkinEquipped : GameSave.main.animalSkinEquipped) == skinId)
		{
			skinState = SKIN_STATE.EQUIPPED;
		}
		else if ((skinType == SKIN_TYPE.Ball ? GameSave.main.ballSkinUnlocked[skinId] : GameSave.main.animalSkinUnlocked[skinId]) == 1 || (skinType == SKIN_TYPE.Ball ? ballSkin.quality : animalSkin.quality) == RARITY.ORDINARY)
		{
			skinState = SKIN_STATE.UNLOCKED;
		}
		else if (GameSave.main.shardsState[shardId] == 1)
		{
			skinState = SKIN_STATE.FULL;
		}
		else
		{
			skinState = SKIN_STATE.LOCKED;
		}

		switch (skinState)
		{
		case SKIN_STATE.LOCKED:
			buttonDisplay.SetActive(false);
			progressDisplay.SetActive(true);
			progressLabel.text = string.Format("{0}/{1}", GameSave.main.shardsNumber[shardId], skinType == SKIN_TYPE.Ball ? ballSkin.shardNb : animalSkin.shardNb);

			// The float cast avoids integer division; for example, 3 of 10 shards gives a fill of
			// 0.3.
			var progress = GameSave.main.shardsNumber[shardId] / (float)(skinType == SKIN_TYPE.Ball ? ballSkin.shardNb : animalSkin.shardNb);
			progressBar.fillAmount = progress;
			progressLabel.text = GameSave.main.shardsNumber[shardId] + "/" + (skinType == SKIN_TYPE.Ball ? ballSkin.shardNb : animalSkin.shardNb);
			imageEquipped.SetActive(false);

			break;
		case SKIN_STATE.FULL:
			progressDisplay.SetActive(false);
			buttonDisplay.SetActive(true);
			mainButton.interactable = true;
			buttonLabel.text = Localization.Get("UNLOCK");
			imageEquipped.SetActive(false);
			// Reports the card as new while it waits to be unlocked; Unlock clears the report.
			HasNew(true);
			break;
		case SKIN_STATE.UNLOCKED:
			progressDisplay.SetActive(false);
			buttonDisplay.SetActive(true);
			mainButton.interactable = true;
			buttonLabel.text = Localization.Get("EQUIP");
			imageEquipped.SetActive(false);
			// For ball skins only, a head-icon flag that is not already 2 is set to 1 and the
			// name-icon screen is told to refresh its new markers.
			if (GameSave.main.unlockHeadIcon[skinId] != 2 && skinType.Equals(SKIN_TYPE.Ball))
			{
				GameSave.main.unlockHeadIcon[skinId] = 1;
				ChangeNameIcon.main.RefreshICONNewState();
			}
			break;
		case SKIN_STATE.EQUIPPED:
			progressDisplay.SetActive(false);
			buttonDisplay.SetActive(true);
			mainButton.interactable = false;
			buttonLabel.text = Localization.Get("EQUIPPED");
			imageEquipped.SetActive(true);
			break;
		default:
			Debug.LogError("Error in the switch");
			break;
		}
	}

	public void ButtonClick()
	{
		SoundManager.main.PlaySound(PlaySoundType.UpgradeEquipment);
		if (skinState == SKIN_STATE.FULL)
		{
			Unlock();
		}
		else if (skinState == SKIN_STATE.UNLOCKED)
		{
			Equip();
		}
	}

	/// <summary>
	/// After the save flag is set, RefreshInfo moves the card to UNLOCKED, so the button changes to
	/// EQUIP.
	/// </summary>
	void Unlock()
	{
		HasNew(false);
		if (skinType == SKIN_TYPE.Animal)
		{
			GameSave.main.animalSkinUnlocked[skinId] = 1;
		}
		else
		{
			GameSave.main.ballSkinUnlocked[skinId] = 1;
		}
		UserManager.main.SaveData();
		RefreshInfo();
	}

	/// <summary>
	/// The previous card is looked up as the child at the old equipped index, which relies on the
	/// container's children staying in skin-index order as Awake spawns them. That card is
	/// refreshed so it drops its EQUIPPED look.
	/// </summary>
	void Equip()
	{
		int preIndex;
		if (skinType == SKIN_TYPE.Animal)
		{
			preIndex = GameSave.main.animalSkinEquipped;
			GameSave.main.animalSkinEquipped = skinId;
			UserManager.main.SaveData();
			RefreshInfo();
			OrnamentItemContainer.main.animalRectTran.GetChild(preIndex).GetComponent<OrnamentItem>().RefreshInfo();
		}
		else
		{
			preIndex = GameSave.main.ballSkinEquipped;
			GameSave.main.ballSkinEquipped = skinId;
			UserManager.main.SaveData();
			RefreshInfo();
			OrnamentItemContainer.main.ballRectTran.GetChild(preIndex).GetComponent<OrnamentItem>().RefreshInfo();
		}
	}

	public void ClickWhere()
	{
		MainScene.main.OpenStore(STORE_PAGE.CHESTS);
		ClickReturn();
	}

	public void ClickInfo()
	{
		// The container slides back whichever card had its info page open before this one.
		OrnamentItemContainer.main.SetOpenInfoSkin(this);
		isNeedToUpdate = true;
		isFirstPage = false;
	}

	public void ClickReturn()
	{
		isNeedToUpdate = true;
		isFirstPage = true;
	}

	/// <summary>
	/// Each frame moves the panel by a fraction of the remaining distance (deltaTime × 7, about
	/// 0.12 at 60 fps), giving an ease-out, and snaps it into place once it is within 5 units of
	/// the target.
	/// </summary>
	void Update()
	{
		if (isNeedToUpdate)
		{
			if (isFirstPage)
			{
				if (Mathf.Abs(scrollTransform.localPosition.y - scrollOffset) < 5f)
				{
					scrollTransform.localPosition = new Vector3(scrollTransform.localPosition.x, scrollOffset, scrollTransform.localPosition.z);
					isNeedToUpdate = false;
				}
				else
				{
					scrollTransform.localPosition = Vector3.Lerp(scrollTransform.localPosition, new Vector3(scrollTransform.localPosition.x, scrollOffset, scrollTransform.localPosition.z), Time.deltaTime * 7);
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
					scrollTransform.localPosition = Vector3.Lerp(scrollTransform.localPosition, new Vector3(scrollTransform.localPosition.x, scrollOffset + scrollLength, scrollTransform.localPosition.z), Time.deltaTime * 7);
				}
			}
		}
	}

	private void HasNew(bool has)
	{
		// Ignores a repeated "new" report so the container's counter is not inflated, but passes
		// every "not new" report on.
		if (has && isNewItem)
		{
			return;
		}
		isNewItem = has;
		OrnamentItemContainer.main.HasNew(has, skinType, skinId);
	}

	public void Button()
	{
		SoundManager.main.Button();
	}
}
