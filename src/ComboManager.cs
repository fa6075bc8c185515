/*
 * Counts kills that follow one another within two seconds and shows the running combo with digit
 * sprites. Each ComboPlus raises the count, restarts the ComboTimer coroutine and the pop
 * animation, and reports the count to ScoreManager. The combo level picks the sprites and enlarges
 * the panel. When the timer expires, a combo that reached 41 shows the points gained since its
 * first kill through ComboGetScore, and then all combo state is reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComboManager : Singleton<ComboManager>
{
	public Transform comboPanel;

	public Transform containerPanel;

	public RectTransform numberParent;

	public Image comboIMG;

	public Image[] numbers;

	public Sprite[] comboSprites;

	[Header("ComboPlus Number")]
	public List<Sprites> numberSpriteList = new List<Sprites>();

	private Animation _animation;

	private AnimationState _animationState;

	private float _lostComboTime = 2f;

	private float _sizePlus = 0.1f;

	private float _progress;

	private int _currentComboNb;

	private int _comboLevel;

	private float _numberDistance = 40f;

	private bool _needShowScore;

	private int _showStartScore;

	private bool _isRecordStartScore;

    private void Start()
	{
		_animation = GetComponent<Animation>();
	}

	public void ComboPlus(int times)
	{
		_currentComboNb++;
		ComboEffect();
		Singleton<ScoreManager>.main.AnimalKilled(_currentComboNb, times);
	}

	public void ComboPlus(int baseScore, int times)
	{
		_currentComboNb++;
		ComboEffect();
		Singleton<ScoreManager>.main.AnimalKilled(baseScore, _currentComboNb, times);
	}

	private void ComboEffect()
	{
		// Restarting by name discards the pending countdown, so the combo ends only _lostComboTime
		// seconds after the latest kill.
		StopCoroutine("ComboTimer");
		StartCoroutine("ComboTimer");
		// This runs before ScoreManager.AnimalKilled, so the recorded start excludes the first
		// kill's points and the final difference includes them.
		if (!_isRecordStartScore)
		{
			_isRecordStartScore = true;
			_showStartScore = Singleton<GameSceneUI>.main.GetCurrentScore();
		}
		if (_currentComboNb >= 2)
		{
			if (!comboPanel.gameObject.activeSelf)
			{
				comboPanel.gameObject.SetActive(true);
			}
			// Counts 2–20 give level 0, 21–40 level 1, 41–60 level 2 and above 60 level 3. The
			// score flag set at level 2 stays set until the timer clears it.
			if (_currentComboNb <= 20)
			{
				_comboLevel = 0;
			}
			else if (_currentComboNb <= 40)
			{
				_comboLevel = 1;
			}
			else if (_currentComboNb <= 60)
			{
				_comboLevel = 2;
				_needShowScore = true;
			}
			else
			{
				_comboLevel = 3;
			}
			containerPanel.localScale = (_comboLevel * _sizePlus + 1f) * Vector3.one;
			StopCoroutine("PlayComboPlusAnimation");
			StartCoroutine("PlayComboPlusAnimation");
			numbers[0].gameObject.SetActive(false);
			numbers[1].gameObject.SetActive(false);
			numbers[2].gameObject.SetActive(false);
			// numbers[0] shows units, [1] tens and [2] hundreds. For 253: hundreds = 2, tens = 5,
			// units = 3. The parent shifts -40, -20 or 0 for one, two or three digits.
			if (_currentComboNb < 10)
			{
				SetImageSprite(numbers[0], _currentComboNb);
				numberParent.anchoredPosition = new Vector2(0f - _numberDistance, 0f);
			}
			else if (_currentComboNb < 100)
			{
				int tens = _currentComboNb / 10;
				int units = _currentComboNb - tens * 10;
				SetImageSprite(numbers[0], units);
				SetImageSprite(numbers[1], tens);
				numberParent.anchoredPosition = new Vector2((0f - _numberDistance) / 2f, 0f);
			}
			else
			{
				int hundreds = _currentComboNb / 100;
				int tens = (_currentComboNb - hundreds * 100) / 10;
				int units = _currentComboNb - hundreds * 100 - tens * 10;
				SetImageSprite(numbers[0], units);
				SetImageSprite(numbers[1], tens);
				SetImageSprite(numbers[2], hundreds);
				numberParent.anchoredPosition = new Vector2(0f, 0f);
			}
		}
	}

	private void SetImageSprite(Image img, int nb)
	{
		img.gameObject.SetActive(true);
		// numberSpriteList needs four entries, one per level, each with at least ten digit
		// sprites.
		img.sprite = numberSpriteList[_comboLevel].sprites[nb];
		comboIMG.sprite = comboSprites[_comboLevel];
	}

	private IEnumerator PlayComboPlusAnimation()
	{
		_animation.Play("Combo Plus");
		_animationState = _animation["Combo Plus"];
		_progress = 0f;
		// _progress counts seconds, so the clip is sampled manually for about one second. Its
		// normalized time is elapsed seconds divided by the clip length.
		while (_progress < 1f)
		{
			_progress += Time.deltaTime;
			_animationState.normalizedTime = _progress / _animationState.length;
			_animation.Sample();
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator ComboTimer()
	{
		yield return new WaitForSeconds(_lostComboTime);
		if (_needShowScore)
		{
			int score = Singleton<GameSceneUI>.main.GetCurrentScore() - _showStartScore;
			Singleton<ComboGetScore>.main.GetScore(score);
		}
		comboPanel.gameObject.SetActive(false);
		_currentComboNb = 0;
		_comboLevel = 0;
		_isRecordStartScore = false;
		_needShowScore = false;
		_showStartScore = 0;
		containerPanel.localScale = Vector3.one;
	}

	[Serializable]
	public class Sprites
	{
		public List<Sprite> sprites = new List<Sprite>();
	}
}
