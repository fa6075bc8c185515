/*
 * Runs the daily quest panel: it records progress sent from elsewhere, pays tier rewards, sums
 * claimed tiers into a star total with bonus diamonds, and counts down to the next reset. Start
 * waits for a title to be wired, then starts the countdown, draws the star bar and refreshes each
 * QuestCard. UpdateQuest and CompleteQuest write to GameSave and redraw the affected card, and
 * CompleteQuest also saves. Update eases the star bar toward the target set by UpdateStarSum.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class QuestsManager : Singleton<QuestsManager>
{
    public Text title;
    public Text refreshTime;
    public QuestCard[] qc;
    public Image progress;
    public Image[] starImage;
    public Sprite[] starSprite;
    public Text[] starText;
    private float progressTarget;
    private string hours;
    private string mins;
    private string secs;
    private int time;
    private int sum;

    private void Start()
    {
        // Without a title nothing is set up here, though UpdateQuest still records progress.
        if (title != null)
        {
            title.text = Localization.Get("DAILYTASK");
            hours = Localization.Get("H");
            mins = Localization.Get("M");
            secs = Localization.Get("S");
            StartCoroutine(RefreshTime());
            UpdateStarSum();
            for (int i = 0; i < qc.Length; i++)
            {
                qc[i].Refresh(i);
            }
        }
    }

    private void Update()
    {
        if (progress != null)
        {
            if (progress.fillAmount < progressTarget)
            {
                // The bar rises by 0.01 per frame until it reaches the target, and snaps straight
                // down if the target is lower.
                progress.fillAmount += 0.01f;
            }
            else
            {
                progress.fillAmount = progressTarget;
            }
        }
    }

    public void UpdateQuest(int id, int sum = 1)
    {
        // Progress is kept for any id, but only ids with a card get redrawn.
        Singleton<GameSave>.main.questProgress[id] += sum;
        if (id < qc.Length)
        {
            qc[id].Refresh(id);
        }
    }

    public void CompleteQuest(int id)
    {
        // Pays only if progress still meets the current tier's target.
        if (Singleton<GameSave>.main.questProgress[id] >= Singleton<Data>.main.quests[id].sum[Singleton<GameSave>.main.questState[id]])
        {
            // Reward type 1 pays gold and shows icon 1; any other type pays diamonds and shows
            // icon 2.
            if (Singleton<Data>.main.quests[id].rewardType[Singleton<GameSave>.main.questState[id]] == 1)
            {
                Singleton<GameSave>.main.gold += Singleton<Data>.main.quests[id].reward[Singleton<GameSave>.main.questState[id]];
                Singleton<MainScene>.main.RefreshCoin();
                Singleton<MainTip>.main.Tip(Localization.Get("BTAINED") + "   " + Singleton<Data>.main.quests[id].reward[Singleton<GameSave>.main.questState[id]], false, 1);
            }
            else
            {
                Singleton<GameSave>.main.diamonds += Singleton<Data>.main.quests[id].reward[Singleton<GameSave>.main.questState[id]];
                Singleton<MainScene>.main.RefreshCrystal();
                Singleton<MainTip>.main.Tip(Localization.Get("BTAINED") + "   " + Singleton<Data>.main.quests[id].reward[Singleton<GameSave>.main.questState[id]], false, 2);
            }
            // The tier advances after the payout, because the payout reads the reward at the old
            // tier.
            Singleton<GameSave>.main.questState[id]++;
            qc[id].Refresh(id);
            UpdateStarSum(true);
            Singleton<UserManager>.main.SaveData();
        }
    }

    private IEnumerator RefreshTime()
    {
        // Checks once a second until FreeChestsMenu has fetched the time.
        while (!Singleton<FreeChestsMenu>.main.getTimeSuccess)
        {
            yield return new WaitForSeconds(1f);
        }
        // A tick is 100 ns, so dividing by ten million gives seconds since local midnight.
        // Example: a time of 18:00 leaves 86400 - 64800 = 21600 seconds.
        time = (int)(86400f - (Singleton<FreeChestsMenu>.main.dt.Ticks - Singleton<FreeChestsMenu>.main.dt.Date.Ticks) / 10000000f);
        while (time > 0)
        {
            // Over an hour shows hours and minutes, over a minute shows minutes and seconds, and
            // otherwise seconds only. Example: 21600 shows 6 hours 0 minutes.
            if (time > 3600)
            {
                refreshTime.text = string.Format("{0}" + hours + "{1}" + mins, time / 3600, time % 3600 / 60);
            }
            else if (time > 60)
            {
                refreshTime.text = string.Format("{0}" + mins + "{1}" + secs, time % 3600 / 60, time % 60);
            }
            else
            {
                refreshTime.text = string.Format("{0}" + secs, time % 60);
            }
            refreshTime.text += Localization.Get("RENEW");
            yield return new WaitForSeconds(1f);
            // Counts down locally by one each second instead of rereading the clock.
            time--;
        }
    }

    private void UpdateStarSum(bool reward = false)
    {
        // The star total is the sum of every quest's saved state.
        sum = 0;
        for (int i = 0; i < Singleton<GameSave>.main.questState.Length; i++)
        {
            sum += Singleton<GameSave>.main.questState[i];
        }
        if (reward)
        {
            // Only exact totals of 5, 10 and 15 pay. Each claim adds one to the total, so each
            // threshold is crossed once, and calls without reward pay nothing.
            switch (sum)
            {
                case 5:
                    Singleton<GameSave>.main.diamonds += 5;
                    Singleton<MainScene>.main.RefreshCrystal();
                    Singleton<MainTip>.main.Tip(Localization.Get("BTAINED") + "   " + 5, false, 3);
                    break;
                case 10:
                    Singleton<GameSave>.main.diamonds += 10;
                    Singleton<MainScene>.main.RefreshCrystal();
                    Singleton<MainTip>.main.Tip(Localization.Get("BTAINED") + "   " + 10, false, 3);
                    break;
                case 15:
                    Singleton<GameSave>.main.diamonds += 15;
                    Singleton<MainScene>.main.RefreshCrystal();
                    Singleton<MainTip>.main.Tip(Localization.Get("BTAINED") + "   " + 15, false, 3);
                    break;
            }
        }
        // Example: a total of 7 sets the bar target to 7/21, about 0.33.
        progressTarget = sum / 21f;
        starText[3].text = "×" + sum;
        // Each threshold of 5, 10 and 15 lights one more star and turns its label gold; below 5
        // all stars stay grey.
        if (sum < 5)
        {
            starImage[0].sprite = starSprite[0];
            starImage[1].sprite = starSprite[0];
            starImage[2].sprite = starSprite[0];
            starText[0].color = new Color(0.784f, 0.784f, 0.784f);
            starText[1].color = new Color(0.784f, 0.784f, 0.784f);
            starText[2].color = new Color(0.784f, 0.784f, 0.784f);
            return;
        }
        if (sum < 10)
        {
            starImage[0].sprite = starSprite[1];
            starImage[1].sprite = starSprite[0];
            starImage[2].sprite = starSprite[0];
            starText[0].color = new Color(1f, 0.823f, 0f);
            starText[1].color = new Color(0.784f, 0.784f, 0.784f);
            starText[2].color = new Color(0.784f, 0.784f, 0.784f);
            return;
        }
        if (sum < 15)
        {
            starImage[0].sprite = starSprite[1];
            starImage[1].sprite = starSprite[1];
            starImage[2].sprite = starSprite[0];
            starText[0].color = new Color(1f, 0.823f, 0f);
            starText[1].color = new Color(1f, 0.823f, 0f);
            starText[2].color = new Color(0.784f, 0.784f, 0.784f);
            return;
        }
        starImage[0].sprite = starSprite[1];
        starImage[1].sprite = starSprite[1];
        starImage[2].sprite = starSprite[1];
        starText[0].color = new Color(1f, 0.823f, 0f);
        starText[1].color = new Color(1f, 0.823f, 0f);
        starText[2].color = new Color(1f, 0.823f, 0f);
    }

    /// <summary>
    /// Redraws every card and the star bar without paying star bonuses.
    /// </summary>
    public void UpdateCard()
    {
        for (int i = 0; i < qc.Length; i++)
        {
            qc[i].Refresh(i);
        }
        UpdateStarSum();
    }
}
