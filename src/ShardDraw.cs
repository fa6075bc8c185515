/*
 * Plays the result of drawing one shard from a chest. Init resolves which ball, animal or skill
 * the shard belongs to, sets the colour, sprite and shard count needed, then either sells an
 * already-complete shard or starts the "Plus" animation. PlusOne adds the shard to the save and
 * marks it complete when the count is reached. Both end paths report to ChestManager through
 * DrawFinished, and the object destroys itself when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShardDraw : MonoBehaviour
{
	public int shardId;
	public Animator animator;
	public Color[] colors;
	public Image bgImage;
	public Image shardImage;
	public Image percent;
	public Text percentText;
	public GameObject percentFX;
	public Text goldValue;
	public Text diamValue;

	private Shard shardData;
	private BallSkin ballSkin;
	private int ballIndex;
	private AnimalSkin animalSkin;
	private int animalIndex;
	private Skill skill;
	private int skillIndex;
	private int skillLevel;
	private int neededNb;
	private bool isSkip;

	public void Init(int shardIndex)
	{
		shardId = shardIndex;
		// Slows the animator to 0.55 of normal speed.
		animator.speed = 0.55f;
		shardData = Data.main.shardsList[shardId];
		switch (shardData.type)
		{
		case SHARD_TYPE.BALL:
			ballIndex = Data.main.shardsIdToSkinIdList[shardId];
			ballSkin = Data.main.ballSkinsList[ballIndex];
			// Quality values start at 1, so quality 1 uses colors[0].
			bgImage.color = colors[(int)ballSkin.quality - 1];
			shardImage.sprite = Helper.SpriteLoader("Ball/UI_BALL_" + ballIndex);
			neededNb = ballSkin.shardNb;
			break;
		case SHARD_TYPE.ANIMAL:
			animalIndex = Data.main.shardsIdToSkinIdList[shardId];
			animalSkin = Data.main.animalSkinsList[animalIndex];
			bgImage.color = colors[(int)animalSkin.quality - 1];
			shardImage.sprite = Helper.SpriteLoader("Animal/UI_ANIMAL_" + animalIndex);
			neededNb = animalSkin.shardNb;
			break;
		case SHARD_TYPE.SKILL:
			skillIndex = Data.main.shardsIdToSkinIdList[shardId];
			skill = Data.main.skillsList[skillIndex];
			bgImage.color = colors[(int)skill.quality - 1];
			shardImage.sprite = Helper.SpriteLoader("Skill/UI_SKILL_" + skillIndex);
			skillLevel = GameSave.main.skillsLevel[skillIndex];
			// The shard count needed depends on the current skill level, clamped to the last entry
			// so that a level past the table still reads a valid value.
			neededNb = skill.shardNbs[Mathf.Clamp(skillLevel, 0, skill.shardNbs.Length - 1)];
			break;
		default:
			Debug.LogError("type problem");
			break;
		}
		UpdatePercentage();
		// A shard already marked complete is not added; it is shown as maxed or unlocked and sold,
		// with the Gold or Diam animation chosen by sellType 1 or 2.
		if (GameSave.main.shardsState[shardId] == 1)
		{
			if (shardData.type == SHARD_TYPE.SKILL)
			{
				percentText.text = Localization.Get("MAXED");
				percent.fillAmount = 1;
			}
			else
			{
				percentText.text = Localization.Get("ALREADY_UNLOCKED");
			}
			animator.SetTrigger("Maxed");
			if (shardData.sellType == 1)
			{
				goldValue.text = "+" + shardData.sellPrice;
				animator.SetTrigger("Gold");
			}
			else if (shardData.sellType == 2)
			{
				diamValue.text = "+" + shardData.sellPrice;
				animator.SetTrigger("Diam");
			}
			ChestManager.main.SellShard(shardId);
		}
		else
		{
			animator.SetTrigger("Plus");
		}
	}

	private void UpdatePercentage()
	{
		percentText.text = GameSave.main.shardsNumber[shardId] + "/" + neededNb;
		// The clamp keeps the bar full when the count has passed the amount needed.
		percent.fillAmount = Mathf.Clamp01(GameSave.main.shardsNumber[shardId] / (float)neededNb);
	}

	public void PlusOne()
	{
		GameSave.main.shardsNumber[shardId]++;
		UpdatePercentage();
		if (GameSave.main.shardsNumber[shardId] >= neededNb)
		{
			if (shardData.type == SHARD_TYPE.SKILL)
			{
				// A skill shard counts as complete only at the last level in its table; below
				// that, reaching the count does not set the save flag.
				if (skillLevel >= Data.main.skillsList[skillIndex].shardNbs.Length - 1)
				{
					GameSave.main.shardsState[shardId] = 1;
				}
			}
			else
			{
				GameSave.main.shardsState[shardId] = 1;
			}
			percentFX.SetActive(true);
		}
	}

	public void EndOfPlusOne()
	{
		// MainScene is told about the new shard only when one exists in the loaded scene.
		if (FindObjectOfType<MainScene>())
		{
			MainScene.main.NewCheck(shardId, true);
		}

		ChestManager.main.DrawFinished();
	}


	public void EndOfSell()
	{
		ChestManager.main.DrawFinished();
	}

	void OnDisable()
	{
		// Disabling the draw destroys it, so each instance shows only one draw.
		Destroy(this.gameObject);
	}
}
