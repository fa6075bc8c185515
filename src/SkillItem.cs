/*
 * Drives one skill card. It works out from the saved level and shard count whether the skill is
 * locked, ready to unlock, unlocked, ready to upgrade or maxed, and shows the matching progress
 * bar or button. Pressing that button spends shards to raise the level. InitInfo must run first:
 * it binds the card to a skill index and calls Init, after which Enable and every unlock or
 * upgrade re-run RefreshInfo. Cards that are ready to act report themselves to SkillItemContainer
 * through HasNew, so the menu badge and auto-scroll know about them. The info and where buttons
 * slide an inner panel between two vertical positions, animated frame by frame in Update.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillItem : MonoBehaviour
{
    /// <summary>
    /// Set again by every RefreshInfo call from saved data; the state itself is never written to
    /// the save.
    /// </summary>
    public enum SKILL_STATE
    {
        LOCKED,
        READY_TO_UNLOCK,
        UNLOCKED,
        READY_TO_UPGRADE,
        MAXED
    }

    /// <summary>
    /// Set by ClickInfo and ClickReturn to start the slide in Update, which clears it once the
    /// panel settles.
    /// </summary>
    public bool isNeedToUpdate;
    public SKILL_STATE skillState;
    public Skill skill;
    /// <summary>
    /// Used as the index into both Data skillsList and GameSave skillsLevel, so the two lists must
    /// share the same ordering.
    /// </summary>
    private int skillId;
    public bool isFirstPage = true;
    private bool isInit;
    private Shard shard;
    public Image bg;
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
    public GameObject lockedBG;
    public Text levelLabel;
    public GameObject whereDiamChest;
    public RectTransform scrollTransform;
    public float scrollLength;
    public float scrollOffset;
    /// <summary>
    /// True while this card is counted in the container's new list, so repeated refreshes do not
    /// count it twice.
    /// </summary>
    private bool isNewItem;
    /// <summary>
    /// Re-armed by each RefreshInfo and cleared by ButtonClick, so a second tap before the next
    /// refresh is ignored.
    /// </summary>
    private bool clickEnabled = false;

    public void InitInfo(int index)
    {
        // Only the first call binds the card; later calls are ignored whatever index they pass.
        if (!isInit)
        {
            skillId = index;
            itemIMG.sprite = Helper.SpriteLoader("Skill/" + string.Format("{0}", "UI_SKILL_" + index));
            itemIMG2.sprite = Helper.SpriteLoader("Skill/" + string.Format("{0}", "UI_SKILL_" + index));
            skill = Singleton<Data>.main.skillsList[index];
            Init();
        }
    }

    private void Init()
    {
        isNewItem = false;
        shard = Singleton<Data>.main.shardsList[skill.shardId];
        bg.sprite = Helper.SpriteLoader("UI_IM_Card" + (int)skill.quality);
        itemDisplayNameLabel.text = Localization.Get(skill.name);
        itemDisplayDescriptionLabel.text = Localization.Get(skill.tipInfo);
        whereButtonLabel.text = Localization.Get("WHERE?");
        // The panel's starting height becomes the resting position for the first page, and the
        // second page is measured from it by scrollLength.
        scrollOffset = scrollTransform.localPosition.y;
        // Ordinary-quality cards hide the diamond-chest hint.
        if (skill.quality == RARITY.ORDINARY)
        {
            whereDiamChest.SetActive(false);
        }
        RefreshInfo();
        isInit = true;
    }

    public void Enable()
    {
        if (isInit)
        {
            RefreshInfo();
        }
    }

    public void RefreshInfo()
    {
        clickEnabled = true;
        // Level 0 means not owned, and shardNbs[0] is the unlock price. Levels 1 to 4 use shardNbs
        // at the current level as the next upgrade price, so shardNbs needs five entries. Example:
        // level 2 with 30 shards and shardNbs[2] of 25 gives READY_TO_UPGRADE.
        if (Singleton<GameSave>.main.skillsLevel[skillId] <= 0)
        {
            if (Singleton<GameSave>.main.shardsNumber[skill.shardId] >= skill.shardNbs[0])
            {
                skillState = SKILL_STATE.READY_TO_UNLOCK;
            }
            else
            {
                skillState = SKILL_STATE.LOCKED;
            }
        }
        else if (Singleton<GameSave>.main.skillsLevel[skillId] >= 5)
        {
            skillState = SKILL_STATE.MAXED;
        }
        else if (Singleton<GameSave>.main.shardsNumber[skill.shardId] >= skill.shardNbs[Singleton<GameSave>.main.skillsLevel[skillId]])
        {
            skillState = SKILL_STATE.READY_TO_UPGRADE;
        }
        else
        {
            skillState = SKILL_STATE.UNLOCKED;
        }

        switch (skillState)
        {
            case SKILL_STATE.LOCKED:
                buttonDisplay.SetActive(false);
                progressDisplay.SetActive(true);
                progressLabel.text = string.Format("{0}/{1}", Singleton<GameSave>.main.shardsNumber[skill.shardId], skill.shardNbs[0]);
                // Example: 3 of 10 shards fills 0.3; Unity clamps fillAmount to the range 0 to 1.
                progressBar.fillAmount = (float)Singleton<GameSave>.main.shardsNumber[skill.shardId] / skill.shardNbs[0];
                progressLabel.text = Singleton<GameSave>.main.shardsNumber[skill.shardId] + "/" + skill.shardNbs[0];
                lockedBG.SetActive(true);
                break;

            case SKILL_STATE.READY_TO_UNLOCK:
                progressDisplay.SetActive(false);
                buttonDisplay.SetActive(true);
                mainButton.interactable = true;
                buttonLabel.text = Localization.Get("UNLOCK");
                lockedBG.SetActive(false);
                // Reports to the container; HasNew skips the call if this card is already counted.
                HasNew(true);
                break;

            case SKILL_STATE.UNLOCKED:
                buttonDisplay.SetActive(false);
                progressDisplay.SetActive(true);
                progressLabel.text = string.Format("{0}/{1}", Singleton<GameSave>.main.shardsNumber[skill.shardId], skill.shardNbs[Singleton<GameSave>.main.skillsLevel[skillId]]);
                progressBar.fillAmount = (float)Singleton<GameSave>.main.shardsNumber[skill.shardId] / skill.shardNbs[Singleton<GameSave>.main.skillsLevel[skillId]];
                progressLabel.text = Singleton<GameSave>.main.shardsNumber[skill.shardId] + "/" + skill.shardNbs[Singleton<GameSave>.main.skillsLevel[skillId]];
                lockedBG.SetActive(false);
                break;

            case SKILL_STATE.READY_TO_UPGRADE:
                progressDisplay.SetActive(false);
                buttonDisplay.SetActive(true);
                mainButton.interactable = true;
                buttonLabel.text = Localization.Get("UPGRADE");
                lockedBG.SetActive(false);
                HasNew(true);
                break;

            case SKILL_STATE.MAXED:
                progressDisplay.SetActive(false);
                buttonDisplay.SetActive(true);
                // A maxed skill shows a disabled button rather than a progress bar.
                mainButton.interactable = false;
                buttonLabel.text = Localization.Get("MAXED");
                lockedBG.SetActive(false);
                break;

            default:
                Debug.LogError("Error in the switch");
                break;
        }

        levelLabel.text = Localization.Get("LV.") + Singleton<GameSave>.main.skillsLevel[skillId];
    }

    public void ButtonClick()
    {
        if (!clickEnabled)
        {
            return;
        }
        // Blocks double taps until the refresh at the end of Unlock or Upgrade re-arms clicks.
        clickEnabled = false;
        Singleton<SoundManager>.main.PlaySound(PlaySoundType.UpgradeEquipment);
        if (skillState == SKILL_STATE.READY_TO_UNLOCK)
        {
            Unlock();
        }
        else if (skillState == SKILL_STATE.READY_TO_UPGRADE)
        {
            Upgrade();
        }
    }

    private void Unlock()
    {
        HasNew(false);
        // Pays the unlock price, after which level 0 becomes 1.
        Singleton<GameSave>.main.shardsNumber[skill.shardId] -= skill.shardNbs[0];
        Singleton<GameSave>.main.skillsLevel[skillId]++;
        Singleton<UserManager>.main.SaveData();
        RefreshInfo();
    }

    private void Upgrade()
    {
        HasNew(false);
        // The price is read at the level before the increment. Example: going from level 2 to 3
        // costs shardNbs[2].
        Singleton<GameSave>.main.shardsNumber[skill.shardId] -= skill.shardNbs[Singleton<GameSave>.main.skillsLevel[skillId]];
        Singleton<GameSave>.main.skillsLevel[skillId]++;
        // On reaching level 5 the shard's saved state is set to 1.
        if (Singleton<GameSave>.main.skillsLevel[skillId] >= 5)
        {
            Singleton<GameSave>.main.shardsState[skill.shardId] = 1;
        }
        Singleton<UserManager>.main.SaveData();
        RefreshInfo();
    }

    public void ClickWhere()
    {
        Singleton<MainScene>.main.OpenStore(STORE_PAGE.CHESTS);
        // Also slides the card back to its first page.
        ClickReturn();
    }

    public void ClickInfo()
    {
        // The container first sends its previously opened card back, so only one card shows its
        // second page.
        Singleton<SkillItemContainer>.main.SetOpenInfoSkill(this);
        isNeedToUpdate = true;
        isFirstPage = false;
    }

    public void ClickReturn()
    {
        isNeedToUpdate = true;
        isFirstPage = true;
    }

    private void Update()
    {
        if (isNeedToUpdate)
        {
            if (isFirstPage)
            {
                // Each frame moves deltaTime times 7 of the remaining gap, easing out. Within 5
                // units the panel snaps to place and the slide stops.
                if(Mathf.Abs( scrollTransform.localPosition.y - scrollOffset) < 5)
                {
                    scrollTransform.localPosition = new Vector3 ( scrollTransform.localPosition.x, scrollOffset, scrollTransform.localPosition.z);
                    isNeedToUpdate = false;
                }
                else
                {
                    scrollTransform.localPosition = Vector3.Lerp(scrollTransform.localPosition, new Vector3(scrollTransform.localPosition.x, scrollOffset, scrollTransform.localPosition.z), Time.deltaTime * 7f);
                }
            }
            else
            {
                if(Mathf.Abs(scrollTransform.localPosition.y - scrollOffset - scrollLength) < 5)
                {
                    scrollTransform.localPosition = new Vector3(scrollTransform.localPosition.x, scrollOffset + scrollLength, scrollTransform.localPosition.z);
                    isNeedToUpdate = false;
                }
                else
                {
                    scrollTransform.localPosition = Vector3.Lerp(scrollTransform.localPosition, new Vector3(scrollTransform.localPosition.x, (scrollOffset + scrollLength), scrollTransform.localPosition.z), Time.deltaTime * 7f);
                }
            }
        }
    }

    /// <summary>
    /// Only a change from not new to new adds to the container, while a false always subtracts from
    /// it.
    /// </summary>
    private void HasNew(bool has)
    {
        if (has && isNewItem)
        {
            return;
        }
        isNewItem = has;
        Singleton<SkillItemContainer>.main.HasNew(has, skillId);
    }
}
