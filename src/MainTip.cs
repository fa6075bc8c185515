/*
 * Shows the shared notice pop-up. Tip either opens it fresh, with the popup sound and the notice
 * title, or, when it is already open, appends the new text on a new line so several messages
 * stack. The icon argument picks one of four icons, and the cancel flag picks between a two-button
 * and a one-button layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainTip : Singleton<MainTip>
{
    public GameObject tip;
    public Text titleText;
    public Text tipText;
    public Text tipOk;
    public Text tipOk2;
    public Text tipCancel;

    public GameObject tipIcon;
    public GameObject tipIcon1;
    public GameObject tipIcon2;
    public GameObject tipIcon3;

    public GameObject submitButton;
    public GameObject submitButton2;
    public GameObject cancelButton;

    private void Awake()
    {
        tipOk.text = Localization.Get("OK");
        tipOk2.text = Localization.Get("OK");
        tipCancel.text = Localization.Get("CANCEL");
    }

    public void Tip(string text, bool cancel = false, int icon = -1)
    {
        // An open tip keeps its title and plays no sound; only the text grows.
        if (tip.activeSelf)
        {
            tipText.text += "\n" + text;
        }
        else
        {
            Singleton<SoundManager>.main.PlaySound(PlaySoundType.Popup);
            titleText.text = Localization.Get("NOTICE");
            tipText.text = text;
        }

        // Values 0 to 3 each show one icon; any other value, including the default -1, hides all
        // four.
        if (icon == 0)
        {
            tipIcon.SetActive(true);
            tipIcon1.SetActive(false);
            tipIcon2.SetActive(false);
            tipIcon3.SetActive(false);
        }
        else if (icon == 1)
        {
            tipIcon.SetActive(false);
            tipIcon1.SetActive(true);
            tipIcon2.SetActive(false);
            tipIcon3.SetActive(false);
        }
        else if (icon == 2)
        {
            tipIcon.SetActive(false);
            tipIcon1.SetActive(false);
            tipIcon2.SetActive(true);
            tipIcon3.SetActive(false);
        }
        else if (icon == 3)
        {
            tipIcon.SetActive(false);
            tipIcon1.SetActive(false);
            tipIcon2.SetActive(false);
            tipIcon3.SetActive(true);
        }
        else
        {
            tipIcon.SetActive(false);
            tipIcon1.SetActive(false);
            tipIcon2.SetActive(false);
            tipIcon3.SetActive(false);
        }

        tip.SetActive(true);
        // With cancel, submitButton and cancelButton show together; otherwise only submitButton2
        // shows.
        if (cancel)
        {
            submitButton.SetActive(true);
            submitButton2.SetActive(false);
            cancelButton.SetActive(true);
        }
        else
        {
            submitButton.SetActive(false);
            submitButton2.SetActive(true);
            cancelButton.SetActive(false);
        }
    }
}
