/*
 * Spawns one BuffItem per prop into a grid row, sizes the row to fit, and relays selection,
 * info-page and enable calls to its cards.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuffItemContainer : Singleton<BuffItemContainer>
{
    public RectTransform rectTran;
    List<BuffItem> buffItems = new List<BuffItem>();

	public BuffItem lastOpenInfo;

    void Start()
    {
        // This first width uses a rough 225 per item plus 25; it is overwritten below once the
        // cards exist.
        rectTran.sizeDelta = new Vector2(Singleton<Data>.main.propsList.Count * 225 + 25, rectTran.sizeDelta.y);
        for (int i = 0; i < Singleton<Data>.main.propsList.Count; i++)
        {
            Transform trans = Singleton<MainScene>.main.GetPool(PoolType.UIPool).Spawn("Game Buff Item", transform);
            trans.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            trans.localPosition = Vector3.zero;
            BuffItem buffItem = trans.GetComponent<BuffItem>();
            buffItem.InitInfo(i);
            buffItems.Add(buffItem);
        }
        GridLayoutGroup glg = rectTran.GetComponent<GridLayoutGroup>();
        // Width is left and right padding, plus all cells, plus the gaps between them. Padding
        // 10+10, cell width 200, spacing 20 and 3 cards give 20+600+40 = 660.
        rectTran.sizeDelta = new Vector2(glg.padding.left + glg.padding.right + glg.cellSize.x * buffItems.Count + glg.spacing.x * (buffItems.Count - 1), rectTran.sizeDelta.y);
    }

    public void ChooseItem(int index)
    {
        for (int i = 0; i < buffItems.Count; i++)
        {
            if (index != i)
                buffItems[i].RefreshItemInfo();
        }
    }

	/// <summary>
	/// Only one card shows its info page at a time: the previous card is sent back to its first
	/// page before the new one is recorded.
	/// </summary>
	public void SetOpenInfoBuff(BuffItem item)
	{
		if(lastOpenInfo != null)
		{
			lastOpenInfo.ClickReturn();
		}
		lastOpenInfo = item;
	}

	public void Enable()
	{
		for(int i = 0; i < buffItems.Count; i++)
		{
			buffItems[i].Enable();
		}
	}
}
