/*
 * Fills a horizontal strip with one SkillItem per skill, sizes the strip to fit, and counts the
 * cards whose skill can be unlocked or upgraded. SkillItem calls HasNew to add or remove itself,
 * which also switches the skill tab's new marker. Enable refreshes every card, then tweens the
 * strip so the lowest-index new card comes into view. Starting a drag stops that tween.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillItemContainer : Singleton<SkillItemContainer>
{
    public RectTransform rectTran;
    public SkillItem lastOpenInfo;
    public int newNB;
    public FBScrollRect scrollRect;
    private float maxiXPosition = -1;
    private float itemWidth;
    private Tween containerMoveTween;
    private List<SkillItem> skillItems = new List<SkillItem>();
    public List<int> newIndexList = new List<int>();

    private void Awake()
    {
        for (int i = 0; i < Singleton<Data>.main.skillsList.Count; i++)
        {
            Transform trans = Singleton<MainScene>.main.GetPool(PoolType.UIPool).Spawn("Game Skill Item", rectTran);
            trans.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            trans.localPosition = Vector3.zero;
            SkillItem item = trans.GetComponent<SkillItem>();
            item.InitInfo(i);
            skillItems.Add(item);
        }
        GridLayoutGroup layout = rectTran.GetComponent<GridLayoutGroup>();
        // Width is the padding plus all cells plus the gaps between them. Example: three 200-wide
        // cells, spacing 20 and padding 10 on each side give 660.
        rectTran.sizeDelta = new Vector2(layout.padding.left + layout.padding.right + layout.cellSize.x * skillItems.Count + layout.spacing.x * (skillItems.Count - 1), rectTran.sizeDelta.y);
        itemWidth = layout.cellSize.x + layout.spacing.x;
        scrollRect.onBeginDrag = StopItemMove;
        float viewWidth = scrollRect.viewport.sizeDelta.x;
        float contentWidth = rectTran.sizeDelta.x;
        // The most negative x the strip may move to. Example: a 500-wide view with that 660-wide
        // content gives -160, and content narrower than the view gives 0.
        maxiXPosition = contentWidth < viewWidth ? 0 : viewWidth - contentWidth;
    }

    public void SetOpenInfoSkill(SkillItem item)
    {
        // Only one card shows its info page at a time: the earlier one is sent back.
        if (lastOpenInfo != null)
        {
            lastOpenInfo.ClickReturn();
        }
        lastOpenInfo = item;
    }

    public void HasNew(bool isNew, int index)
    {
        if (isNew)
        {
            newNB++;
            newIndexList.Add(index);
        }
        else
        {
            newNB--;
            newIndexList.Remove(index);
        }
        Singleton<MainScene>.main.SetOptionNewTip(BarType.Skill, newNB > 0);
    }

    public void Enable()
    {
        for (int i = 0; i < skillItems.Count; i++)
        {
            skillItems[i].Enable();
        }
        MoveToNewItem();
    }

    private void MoveToNewItem()
    {
        if(newNB <= 0)
        {
            return;
        }
        newIndexList.Sort();
        int target = newIndexList[0];

        // Example: with itemWidth 220, index 2 aims at -440, which is clamped to -160.
        float targetPos = -(itemWidth * target);
        if(targetPos <= maxiXPosition)
        {
            targetPos = maxiXPosition;
        }
        containerMoveTween = rectTran.DOAnchorPosX(targetPos, 0.5f, false);
        containerMoveTween.SetEase(Ease.Linear);
        containerMoveTween.OnUpdate(delegate ()
        {
            // Once the view reaches the right end, the tween and any leftover scroll velocity are
            // stopped.
            if (scrollRect.horizontalNormalizedPosition >= 1)
            {
                containerMoveTween.Kill(false);
                scrollRect.velocity = Vector2.zero;
            }
        });
    }

    public void StopItemMove()
    {
        if(containerMoveTween != null && !containerMoveTween.IsComplete())
        {
            containerMoveTween.Kill(false);
        }
    }
}
