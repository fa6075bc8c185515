/*
 * Shows the localized TUTORIAL1 text, and on Click clears guideReward and calls
 * UserManager.Guide(true).
 */
using UnityEngine;
using UnityEngine.UI;
public class Tutorial : MonoBehaviour {

	public Image bg;
	public Sprite[] sprite;
	public Text text;
	private int index;
	void Start()
	{
		text.text = Localization.Get("TUTORIAL1");
	}
	public void Click()
	{
		GameGrobal.guideReward = false;
		Singleton<UserManager>.main.Guide(true);
	}


}
