/*
 * Loads the leaderboard from the server and rebuilds its rows. When the player has a high score,
 * Check first submits it with action 1020 and then requests the first page of 100 entries with
 * 1019 from AddRankingCallback; otherwise it requests the page directly. GetRankingCallback
 * replaces the previous rows and marks the player's own entry, both in the list and in the
 * separate pinned row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class RankingItemContainer : Singleton<RankingItemContainer>
{
	private List<RankData> rankList;
	public RectTransform rectTran;
	public GridLayoutGroup glg;
	public RectTransform target;
	public List<Transform> tranList;
	public GameObject loading;
	public GameObject rankingGo;

	public RectTransform myRankingRect;
	public RankingItem myRankingItem;

	public void Check()
	{
		// Each cell takes half the panel's width and is 80 high.
		glg.cellSize = new Vector2(rectTran.sizeDelta.x * 0.5f, 80);
		myRankingRect.sizeDelta = new Vector2(rectTran.sizeDelta.x * 0.5f, 80);
		if (GameSave.main.highScore > 0)
		{
			ActionParam param = new ActionParam();
			param["UserName"] = GameSave.main.userName;
			param["Score"] = GameSave.main.highScore;
			param["Head"] = GameSave.main.userIcon;
			Net.Instance.Send(1020, AddRankingCallback, param, true);
		}
		else
		{
			ActionParam param = new ActionParam();
			param["PageIndex"] = "1";
			param["PageSize"] = "100";
			param["Pid"] = GameSave.main.userName;
			param["Score"] = GameSave.main.highScore;
			Net.Instance.Send(1019, GetRankingCallback, param, true);
		}
		// The loading indicator stays on until GetRankingCallback runs, including when that call
		// returns with no usable result.
		loading.SetActive(true);
	}

	void AddRankingCallback(ActionResult obj)
	{
		ActionParam param = new ActionParam();
		param["PageIndex"] = "1";
		param["PageSize"] = "100";
		param["Pid"] = GameSave.main.userName;
		param["Score"] = GameSave.main.highScore;
		Net.Instance.Send(1019, GetRankingCallback, param, true);
	}

	void GetRankingCallback(ActionResult obj)
	{
		loading.SetActive(false);
		var result = obj.GetValue<ResponsePack>();
		if (result == null)
		{
			return;
		}
		for (var i = 0; i < tranList.Count; i++)
		{
			Destroy(tranList[i].gameObject);
		}
		// Rows from the previous load are destroyed and forgotten before the new page is built, so
		// reloading does not stack rows.
		tranList.Clear();
		rankList = result.Items;
		// Leaves one extra 80-high row of space for a possible entry outside the page; 100 entries
		// give 8080.
		target.sizeDelta = new Vector2(target.sizeDelta.x, 80 * rankList.Count + 80);
		myRankingRect.gameObject.SetActive(false);
		for (var i = 0; i < rankList.Count; i++)
		{
			Transform child  = Instantiate(rankingGo).transform;
			child.SetParent(target);
			child.localScale = Vector3.one;
			child.localPosition = Vector3.zero;
			var item = child.GetComponent<RankingItem>();
			// List positions are 0-based and ranks 1-based, so the player's row is at position
			// PlayerRank − 1 and also fills the pinned row.
			if (i + 1 == result.PlayerRank)
			{
				item.InitInfo(rankList[i], i + 1, true);
				myRankingItem.InitInfo(rankList[i], i + 1, true);
			}
			else
			{
				item.InitInfo(rankList[i], i + 1, false);
			}
			tranList.Add(child);
		}
		// When the player ranks below the returned page, a row is built from local save data and
		// appended, and the pinned row is shown with that rank.
		if (result.PlayerRank > rankList.Count)
		{
			var data = new RankData();
			data.Head = GameSave.main.userIcon;
			data.Score = GameSave.main.highScore;
			data.UserName = GameSave.main.userName;
			Transform child = MainScene.main.GetPool(PoolType.UIPool).Spawn("Game Ranking Item", target);
			child.localScale = Vector3.one;
			child.localPosition = Vector3.zero;
			var item = child.GetComponent<RankingItem>();
			item.InitInfo(data, result.PlayerRank, true);
			rectTran.sizeDelta = new Vector2(rectTran.sizeDelta.x, (rankList.Count + 1) * 50);
			tranList.Add(child);

			myRankingRect.gameObject.SetActive(true);
			myRankingItem.InitInfo(data, result.PlayerRank, true);
		}
		else
		{
			rectTran.sizeDelta = new Vector2(rectTran.sizeDelta.x, rankList.Count * 50);
		}
	}
}
