/*
 * The boss's name card, shown while the boss introduces itself: ShowBossUI(index, show) shows or
 * hides the card of boss index (0 the monkey, 1 the elephant, as their Information classes pass).
 */
using UnityEngine;

public class ShowBossName : Singleton<ShowBossName>
{
    public GameObject[] bossNames;

    public void ShowBossUI(int index, bool show)
    {
        bossNames[index].SetActive(show);
    }
}
