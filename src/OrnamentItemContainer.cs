/*
 * Spawns one OrnamentItem card per ball skin and per animal skin into two horizontal grids and
 * switches between the two grids as tabs inside a single scroll view. It keeps a count and
 * per-type index lists of cards that report themselves as new, raises the menu's new-tip flag
 * while any remain, and on Enable scrolls the view to the first new card. Cards call back into it
 * through the singleton to report new state, to close the previously open info page, and to find
 * each other by child index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;

public class OrnamentItemContainer : Singleton<OrnamentItemContainer>
{
	public FBScrollRect scrollRect;

	public RectTransform ballRectTran;
	public RectTransform animalRectTran;
	public GameObject ballButton;
	public GameObject animalButton;

	private List<OrnamentItem> ballItems = new List<OrnamentItem>();
	private List<OrnamentItem> animalItems = new List<OrnamentItem>();
	/// <summary>
	/// Starts at -1 so that the first SelectPanel(0) call in Awake is not skipped by the same-tab
	/// check.
	/// </summary>
	private int currentTab = -1;

	public OrnamentItem lastOpenInfo;

	public GameObject ballButtonMask;
	public GameObject animalButtonMask;

	/// <summary>
	/// Running count of "new" reports minus "not new" reports from the cards.
	/// </summary>
	public int newNB;
	private List<int> ballNewList = new List<int>();
	private List<int> animalNewList = new List<int>();

	/// <summary>
	/// Leftmost allowed anchored x for each grid; 0 when the content fits in the viewport,
	/// otherwise a negative value.
	/// </summary>
	private float maxiBallPosition;
	private float maxiAnimalPosition;

	/// <summary>
	/// Distance between the starts of neighbouring cells, used to turn a card index into a scroll
	/// offset.
	/// </summary>
	private float ballItemWidth;
	private float animalItemWidth;

	void Awake()
	{
		SelectPanel(0);
		for (var i = 0; i < Data.main.ballSkinsList.Count; i++)
		{
			var item = MainScene.main.GetPool(PoolType.UIPool).Spawn("Game Ornament Item", ballRectTran);
			item.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			item.localPosition = Vector3.zero;
			var script = item.GetComponent<OrnamentItem>();
			script.InitInfo(SKIN_TYPE.Ball, i);
			ballItems.Add(script);
		}

		scrollRect.onBeginDrag = StopItemMove;

		var glg = ballRectTran.GetComponent<GridLayoutGroup>();
		// Content width is the padding plus all cells plus the gaps between them; for example,
		// padding 10+10, cell 200, spacing 20 and 5 items give 20 + 1000 + 80 = 1100.
		ballRectTran.sizeDelta = new Vector2(glg.padding.left + glg.padding.right + glg.cellSize.x * ballItems.Count + glg.spacing.x * (ballItems.Count - 1), ballRectTran.sizeDelta.y);
		ballItemWidth = glg.cellSize.x + glg.spacing.x;

		scrollRect.onBeginDrag = StopItemMove;

		var viewWidth = scrollRect.viewport.sizeDelta.x;
		var contentWidth = ballRectTran.sizeDelta.x;
		// For example, a 900-wide viewport and 1100-wide content give -200, the furthest the grid
		// can scroll left.
		maxiBallPosition = contentWidth < viewWidth ? 0 : viewWidth - contentWidth;

		for (var i = 0; i < Data.main.animalSkinsList.Count; i++)
		{
			var item = MainScene.main.GetPool(PoolType.UIPool).Spawn("Game Ornament Item", animalRectTran);
			item.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			item.localPosition = Vector3.zero;
			var script = item.GetComponent<OrnamentItem>();
			script.InitInfo(SKIN_TYPE.Animal, i);
			animalItems.Add(script);
		}

		glg = animalRectTran.GetComponent<GridLayoutGroup>();
		animalRectTran.sizeDelta = new Vector2(glg.padding.left + glg.padding.right + glg.cellSize.x * animalItems.Count + glg.spacing.x * (animalItems.Count - 1), animalRectTran.sizeDelta.y);
		animalItemWidth = glg.cellSize.x + glg.spacing.x;
		contentWidth = animalRectTran.sizeDelta.x;
		maxiAnimalPosition = contentWidth < viewWidth ? 0 : viewWidth - contentWidth;

		// The animal grid is hidden after its layout is measured; SelectPanel shows it again when
		// its tab is chosen.
		animalRectTran.gameObject.SetActive(false);
	}

	public void SelectPanel(int index)
	{
		if (currentTab == index)
		{
			return;
		}
		SoundManager.main.Button();
		currentTab = index;
		if (index == 0)
		{
			ballRectTran.gameObject.SetActive(true);
			animalRectTran.gameObject.SetActive(false);
			ballButton.transform.localScale = new Vector3(1, 1, 1);
			animalButton.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			ballButtonMask.SetActive(false);
			animalButtonMask.SetActive(true);
			// Points the shared scroll rect at the visible grid so that dragging moves the correct
			// content.
			scrollRect.content = ballRectTran;
		}
		else
		{
			animalRectTran.gameObject.SetActive(true);
			ballRectTran.gameObject.SetActive(false);
			ballButton.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			animalButton.transform.localScale = new Vector3(1, 1, 1);
			ballButtonMask.SetActive(true);
			animalButtonMask.SetActive(false);
			scrollRect.content = animalRectTran;
		}
	}

	public void SetOpenInfoSkin(OrnamentItem item)
	{
		if (lastOpenInfo != null)
		{
			lastOpenInfo.ClickReturn();
		}
		lastOpenInfo = item;
	}

	public void HasNew(bool isNew, SKIN_TYPE skinType, int index)
	{
		if (isNew)
		{
			newNB++;
			switch (skinType)
			{
			case SKIN_TYPE.Ball:
				ballNewList.Add(index);
				break;
			case SKIN_TYPE.Animal:
				animalNewList.Add(index);
				break;
			}
		}
		else
		{
			newNB--;
			switch (skinType)
			{
			case SKIN_TYPE.Ball:
				ballNewList.Remove(index);
				break;
			case SKIN_TYPE.Animal:
				animalNewList.Remove(index);
				break;
			}
		}
		// The menu's new tip stays on while the count is above zero.
		MainScene.main.SetOptionNewTip(BarType.Ornament, newNB > 0);
	}

	public void Enable()
	{
		for (var i = 0; i < ballItems.Count; i++)
		{
			ballItems[i].Enable();
		}
		for (var i = 0; i < animalItems.Count; i++)
		{
			animalItems[i].Enable();
		}
		MoveToNewItem();
	}

	/// <summary>
	/// Ball cards take priority over animal cards; the lowest new index is chosen, turned into a
	/// negative x offset, and clamped to the grid's limit. For example, width 220 and index 5 give
	/// -1100, which is clamped to -200 if that is the limit. The matching tab is then selected and
	/// the grid is tweened there over 0.5 s.
	/// </summary>
	private void MoveToNewItem()
	{
		if (newNB <= 0)
		{
			return;
		}
		int targetIndex = 0;
		var targetPosition = 0f;
		var maxiPosition = 0f;
		RectTransform container = null;

		if (ballNewList.Count > 0)
		{
			ballNewList.Sort();
			targetIndex = ballNewList[0];
			targetPosition = -(ballItemWidth * targetIndex);
			maxiPosition = maxiBallPosition;
			container = ballRectTran;
			SelectPanel(0);
		}
		else if (animalNewList.Count > 0)
		{
			animalNewList.Sort();
			targetIndex = animalNewList[0];
			targetPosition = -(animalItemWidth * targetIndex);
			maxiPosition = maxiAnimalPosition;
			container = animalRectTran;
			SelectPanel(1);
		}

		if (targetPosition <= maxiPosition)
		{
			targetPosition = maxiPosition;
		}
		containerMoveTween = container.DOAnchorPosX(targetPosition, 0.5f);
		containerMoveTween.SetEase(Ease.Linear);
		containerMoveTween.OnUpdate(() =>
		{
			// Stops the tween and any scroll momentum once the view reaches its right end.
			if (scrollRect.horizontalNormalizedPosition >= 1)
			{
				containerMoveTween.Kill(false);
				scrollRect.velocity = Vector2.zero;
			}
		});
	}

	private Tween containerMoveTween;

	/// <summary>
	/// Hooked to drag start so that a tween that is still running does not fight the player's drag.
	/// </summary>
	void StopItemMove()
	{
		if (containerMoveTween != null && !containerMoveTween.IsComplete())
		{
			containerMoveTween.Kill(false);
		}
	}
}
