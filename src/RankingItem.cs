/*
 * Fills one leaderboard row from a RankData entry, highlighting the player's own row in
 * yellow-green and the others in dark grey. Ranks are 1-based: ranks 1 to 3 show a medal sprite
 * instead of a number, and higher ranks show the number as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingItem : MonoBehaviour
{
	public Text titleLabel;
	public Text nameLabel;
	public Text scoreLabel;
	public Image head;
	public Image bgBar;
	public Image rankIcon;
	public Sprite[] rankIconSprite;

	public void InitInfo(RankData info, int index, bool self = false)
	{
		if (self)
		{
			bgBar.color = new Color(0.84f, 0.92f, 0f, 0.4f);
		}
		else
		{
			bgBar.color = new Color(0f, 0f, 0f, 0.4f);
		}
		if (index < 4)
		{
			// Rank 1 uses sprite 0, rank 2 uses sprite 1 and rank 3 uses sprite 2.
			rankIcon.sprite = rankIconSprite[index - 1];
			rankIcon.enabled = true;
		}
		else
		{
			rankIcon.enabled = false;
		}
		if (index > 3)
		{
			titleLabel.text = index.ToString();
		}
		else
		{
			titleLabel.text = string.Empty;
		}
		nameLabel.text = info.UserName;
		scoreLabel.text = info.Score.ToString();
		head.sprite = ChangeNameIcon.main.iconArray[info.Head];
	}
}
