/*
 * The cut in the opening show between the camera's turn around a target and its flight along a
 * path. PlayChangeEffect shows the change effect; halfway through it GameStartShow moves the camera
 * onto the path (ChangeCameraPosition), and when the effect ends the path flight starts
 * (StartDoPath). A show that was skipped meanwhile is left alone.
 */
using System.Collections;
using UnityEngine;

public class StartShowChangeCameraPosition : Singleton<StartShowChangeCameraPosition>
{
    public GameObject changeEffect;
    public float changeTime = 0.6f;

    public void PlayChangeEffect()
    {
        StopCoroutine("IChangeEffect");
        StartCoroutine("IChangeEffect");
    }

    IEnumerator IChangeEffect()
    {
        changeEffect.SetActive(true);
        yield return new WaitForSeconds(changeTime / 2f);
        if (!Singleton<GameManager>.main.startShowOver)
        {
            Singleton<GameStartShow>.main.ChangeCameraPosition();
        }
        yield return new WaitForSeconds(changeTime / 2f);
        changeEffect.SetActive(false);
        if (!Singleton<GameManager>.main.startShowOver)
        {
            Singleton<GameStartShow>.main.StartDoPath();
        }
    }
}
