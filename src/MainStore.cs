/*
 * Switches the store between pages. SelectPanel shows the page whose index matches the STORE_PAGE
 * value, hides the others, and shrinks and masks their tab buttons. The int overload serves UI
 * buttons: it plays the click sound and refreshes every treasure entry when the chests page opens.
 * ResetPanel returns to the diamonds page.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainStore : Singleton<MainStore>
{
	public List<StoreTreasure> storeTreasures = new List<StoreTreasure>();

	/// <summary>
	/// These three arrays run in parallel, indexed by STORE_PAGE value, and each needs as many
	/// entries as goArray.
	/// </summary>
	public GameObject[] goArray;
	public RectTransform[] buttonArray;
	public GameObject[] buttonMaskArray;

	private int lastSelectIndex = 0;

	public STORE_PAGE currentChoosePanel;

	public Text getPurple;
	public Text getOrange;

	void Start()
	{
		SelectPanel (STORE_PAGE.DIAMS);
		getPurple.text = Localization.Get ("GETPURPLE");
		getOrange.text = Localization.Get ("GETORANGE");
	}


	public Transform storeTreasurePanel;
	public void SelectPanel(int index)
	{
		lastSelectIndex = index;
		SoundManager.main.Button ();
		SelectPanel ((STORE_PAGE)index);
		// Runs after the enum overload's early return, so the treasures refresh even when the
		// chests page is already shown.
		if (index == (int)STORE_PAGE.CHESTS)
		{
			storeTreasures.ForEach (script => script.RefreshInfo ());
		}
	}

	public void SelectPanel(STORE_PAGE choosePanel)
	{
		lastSelectIndex = 0;
		// Reselecting the shown page returns early. A request for the field's starting enum value
		// also returns, leaving the scene's layout unchanged.
		if (choosePanel.Equals (this.currentChoosePanel))
			return;

		this.currentChoosePanel = choosePanel;
		for (int i = 0; i < goArray.Length; i++) 
		{
			if (i.Equals ((int)choosePanel)) 
			{
				goArray [i].SetActive (true);
				buttonArray [i].localScale = new Vector3 (1, 1, 1);
				buttonMaskArray [i].SetActive (false);
			} 
			else 
			{
				goArray [i].SetActive (false);
				buttonArray [i].localScale = new Vector3 (0.7f, 0.7f, 0.7f);
				buttonMaskArray [i].SetActive (true);
			}
		}
	}

	public void ResetPanel()
	{
		SelectPanel (STORE_PAGE.DIAMS);
	}
}
