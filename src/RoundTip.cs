/*
 * The tip that opens a wave: Tip shows the tip of that RoundTipType (a round, a boss, a revive) and
 * hides the others; showTime seconds later it is hidden again.
 */
using System.Collections;
using UnityEngine;

public class RoundTip : Singleton<RoundTip>
{
    public GameObject[] tips;
    public float showTime = 2f;

    public void Tip(RoundTipType type)
    {
        StopCoroutine("HideTip");
        for (int i = 0; i < tips.Length; i++)
        {
            tips[i].SetActive(i == (int)type);
        }
        StartCoroutine("HideTip");
    }

    IEnumerator HideTip()
    {
        yield return new WaitForSeconds(showTime);
        for (int i = 0; i < tips.Length; i++)
        {
            tips[i].SetActive(false);
        }
    }
}
