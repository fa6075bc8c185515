/*
 * Fills one daily quest card from Data.quests and from the saved state and progress for quest i.
 * The saved state counts tiers claimed: below 3 it selects the current target in sum, and at 3 or
 * more the card shows all stars and a disabled completed button. When progress reaches the target,
 * the get button calls QuestsManager.CompleteQuest, which raises the state and refreshes this card
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestCard : MonoBehaviour
{
    public Text title;
    public Text description;
    public Text getButtonText;
    public Text progressText;
    public Image progress;
    public Image[] startImage;
    public Sprite[] startSprite;
    public GameObject getButton;
    public GameObject completed;
    public Button button;
    private float progressRatio;

    public void Refresh(int i)
    {
        title.text = Localization.Get(Singleton<Data>.main.quests[i].name);
        // The %1 placeholder shows the current tier's target, or the last tier's target once all
        // three tiers are done.
        if (Singleton<GameSave>.main.questState[i] < 3)
        {
            description.text = Localization.Get(Singleton<Data>.main.quests[i].introduce).Replace("%1", Singleton<Data>.main.quests[i].sum[Singleton<GameSave>.main.questState[i]].ToString());
        }
        else
        {
            description.text = Localization.Get(Singleton<Data>.main.quests[i].introduce).Replace("%1", Singleton<Data>.main.quests[i].sum[2].ToString());
        }
        getButtonText.text = Localization.Get("GET");
        // Each tier claimed fills one more star; states 3 and 4 both show all three.
        switch (Singleton<GameSave>.main.questState[i])
        {
            case 1:
                startImage[0].sprite = startSprite[1];
                startImage[1].sprite = startSprite[0];
                startImage[2].sprite = startSprite[0];
                break;
            case 2:
                startImage[0].sprite = startSprite[1];
                startImage[1].sprite = startSprite[1];
                startImage[2].sprite = startSprite[0];
                break;
            case 3:
                startImage[0].sprite = startSprite[1];
                startImage[1].sprite = startSprite[1];
                startImage[2].sprite = startSprite[1];
                break;
            case 4:
                startImage[0].sprite = startSprite[1];
                startImage[1].sprite = startSprite[1];
                startImage[2].sprite = startSprite[1];
                break;
            default:
                startImage[0].sprite = startSprite[0];
                startImage[1].sprite = startSprite[0];
                startImage[2].sprite = startSprite[0];
                break;
        }
        if (Singleton<GameSave>.main.questState[i] < 3)
        {
            // Example: progress of 12 against a target of 10 gives 1.2, so the reward button
            // shows.
            progressRatio = (float)Singleton<GameSave>.main.questProgress[i] / Singleton<Data>.main.quests[i].sum[Singleton<GameSave>.main.questState[i]];
            if (progressRatio >= 1f)
            {
                getButton.SetActive(true);
                progress.fillAmount = 1f;
                // Clearing first keeps repeated refreshes from stacking handlers; the delegate
                // captures i.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate ()
                {
                    Singleton<QuestsManager>.main.CompleteQuest(i);
                    Singleton<SoundManager>.main.Button();
                });
            }
            else
            {
                getButton.SetActive(false);
                progress.fillAmount = progressRatio;
                // The count text is updated only here, while the target is unmet.
                progressText.text = string.Format("{0}/{1}", Singleton<GameSave>.main.questProgress[i], Singleton<Data>.main.quests[i].sum[Singleton<GameSave>.main.questState[i]]);
            }
        }
        else
        {
            getButtonText.text = Localization.Get("COMPLETED");
            getButton.SetActive(true);
            button.interactable =  false;
        }
    }
}
