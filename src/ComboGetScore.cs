/*
 * Shows a score as a row of pooled digit images and centres it. GetScore spawns the digits, stores
 * them in numberList and plays the "Combo Get Score" animation. Fade tweens the panel and digits
 * to transparent and Particle plays a sound. Disable hides the container and returns the stored
 * digits to the UIEffectPool.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ComboGetScore : Singleton<ComboGetScore>
{
	public Sprite[] numbers;

	public RectTransform scorePanel;

	public GameObject container;

	public Image[] fadeIMG;

	private Animation _animation;

	private float numberDistance = 65f;

	private List<Transform> numberList = new List<Transform>();

	private float numberSelfWidth = 22.5f;

    private void Start()
	{
		_animation = GetComponent<Animation>();
	}

	public void GetScore(int score)
	{
		numberList.Clear();
		container.SetActive(true);
		scorePanel.anchoredPosition = Vector2.zero;
		string text = score.ToString();
		// Restores full opacity, because Fade tweens these images to alpha 0 and they would
		// otherwise stay invisible the next time a score is shown.
		foreach (Image image in fadeIMG)
		{
			image.color = Color.white;
		}
		for (int j = 0; j < text.Length; j++)
		{
			Transform number = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.UIEffectPool).Spawn("Combo Get Socre Number", scorePanel);
			number.localScale = Vector3.one;
			number.localPosition = Vector3.zero;
			RectTransform numberRect = number.GetComponent<RectTransform>();
			numberRect.anchoredPosition = new Vector2(numberSelfWidth + j * numberDistance, 0f);
			Image numberImage = number.GetComponent<Image>();
			// Each character of the score text is a decimal digit, so numbers must hold ten
			// sprites indexed 0 to 9.
			numberImage.sprite = numbers[int.Parse(text[j].ToString())];
			numberImage.color = Color.white;
			numberList.Add(number);
		}
		_animation.Play("Combo Get Score");
		// Centres the row. For 345 the digits sit at x 22.5, 87.5 and 152.5, and the panel shifts
		// by -(22.5 + 2 × 0.5 × 65) = -87.5; a single digit shifts by -22.5.
		scorePanel.anchoredPosition = new Vector2(-(numberSelfWidth + (text.Length - 1) * 0.5f * numberDistance), 0f);
	}

	private void Disable()
	{
		container.SetActive(false);
		foreach (Transform number in numberList)
		{
			Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.UIEffectPool).Despawn(number);
		}
	}

	private void Particle()
	{
		Singleton<SoundManager>.main.PlaySound("combo display score", 0.03f, false);
	}

	private void Fade()
	{
		foreach (Image image in fadeIMG)
		{
			image.DOFade(0f, 0.8f);
		}
		foreach (Transform number in numberList)
		{
			number.GetComponent<Image>().DOFade(0f, 0.8f);
		}
	}
}
