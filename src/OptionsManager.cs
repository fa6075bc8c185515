/*
 * Runs the bottom option bar. Start localizes each option's label, using its current text as the
 * key. Select moves the highlight to the chosen option, resizes the old and new options, picks the
 * title sprite, enables that tab's item container and asks MainScene to switch panels. Index -1
 * stands for settings, which has no entry in optionInfos.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OptionsManager : Singleton<OptionsManager>
{
	[System.Serializable]
	public class OptionInfo
	{
		public Transform option;
		public BarType optionType;
		public GameObject newTip;
	}

	/// <summary>
	/// Starts at 2. The value -1 records that settings is the active tab.
	/// </summary>
	private int lastSelectOption = 2;

	public OptionInfo[] optionInfos;
	public GameObject selectedIMG;
	public GameObject startButton;

	public Image title;
	public Sprite[] titleSprite;

    public Text settingLabel;
    public Text propTipLabel;

    void Start()
    {
        settingLabel.text = Localization.Get("SETTINGS");
        propTipLabel.text = Localization.Get("PROP_SELECTION_TIP");

        foreach (var option in optionInfos)
        {
            // Each option's first child must carry a Text whose text is a localization key.
            var optionLabel = option.option.GetChild(0).GetComponent<Text>();
            optionLabel.text = Localization.Get(optionLabel.text);
        }
    }

	public void Select(int index)
	{
		// Reselecting the current option does nothing, not even the button sound.
		if (lastSelectOption.Equals (index))
			return;

		SoundManager.main.Button ();

		// The start button is visible only on option 2.
		startButton.SetActive (index == 2);
		selectedIMG.SetActive (!index.Equals (-1));

		if (index.Equals (-1)) {
			this.title.sprite = this.titleSprite [2];
			Singleton<MainScene>.main.SetSelectBarPanelActive (BarType.Setting);
		} else {
			OptionInfo optionInfo = optionInfos [index];
            // Option 0 runs the ranking check before the panel switch.
            if(index == 0)
            {
                Singleton<RankingItemContainer>.main.Check();
            }

			selectedIMG.transform.position = optionInfo.option.position;

			Singleton<MainScene>.main.SetSelectBarPanelActive (optionInfo.optionType);

			// titleSprite needs six entries, one for each BarType handled below.
			switch (optionInfo.optionType) {

			case BarType.Ornament:
                    Singleton<OrnamentItemContainer>.main.Enable();
					this.title.sprite = this.titleSprite [0];
					break;

			case BarType.Ranking:
					this.title.sprite = this.titleSprite [1];
					break;

			case BarType.Setting:
					this.title.sprite = this.titleSprite [2];
					break;

			case BarType.Skill:
					Singleton<SkillItemContainer>.main.Enable();
					this.title.sprite = this.titleSprite [3];
					break;

			case BarType.Start:
					Singleton<BuffItemContainer>.main.Enable();
                    this.title.sprite = this.titleSprite [4];
                    break;

			case BarType.Store:
					this.title.sprite = this.titleSprite [5];
					break;
			}

			optionInfo.option.localScale = Vector3.one;
		}

		// The previous option shrinks to 0.9; after settings (-1) there is nothing to shrink.
		if (!lastSelectOption.Equals (-1))
			optionInfos [lastSelectOption].option.localScale = Vector3.one * 0.9f;

		lastSelectOption = index;
	}
}
