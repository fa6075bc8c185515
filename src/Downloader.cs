/*
 * Downloads and caches every ball and animal skin bundle before entering the main scene, while a
 * fill bar shows progress. Start launches two coroutines. DownloadAndCache moves dlState from
 * waiting through downloading to success or failure and counts loaded bundles in downloadingStep.
 * WaitForDLAndStart waits for a failure, or for success and a full bar. Update turns the step count
 * into the bar and acts as a watchdog, calling ReLoad when progress stalls; ReLoad resets all counters and
 * the shared bundle data, then restarts both coroutines.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using System.Text;
public class Downloader : MonoBehaviour
{

    private DOWNLOAD_STATE dlState;
    /// <summary>
    /// Static, so it is shared by every instance; ReLoad resets it.
    /// </summary>
    public static float progress1 = 0;
    private int downloadingStep = 0;
    public float progress2;
    public float progress3;

    public Image progressImage;

    public float timeOut;

    public float lastProgress;

    public Text percentText;

    public DOWNLOAD_STATE GetDLstate()
    {
        return dlState;
    }
    // Use this for initialization
    public void Start()
    {
        this.gameObject.SetActive(true);
        StartCoroutine(DownloadAndCache());
        StartCoroutine(WaitForDLAndStart());
    }

    public void ReLoad()
    {
        Singleton<Data>.main.ResetBundleData();
        dlState = DOWNLOAD_STATE.WAITING_CACHE;
        progress1 = 0;
        progress2 = 0;
        progress3 = 0;
        downloadingStep = 0;

        lastProgress = 0;
        timeOut = 0;
       
        // Every coroutine is stopped first, so an older download cannot keep updating dlState or
        // downloadingStep alongside the new one.
        StopAllCoroutines();
        StartCoroutine(DownloadAndCache());
        StartCoroutine(WaitForDLAndStart());

    }

    // Update is called once per frame
    void Update()
    {
        switch (dlState)
        {
            case DOWNLOAD_STATE.WAITING_CACHE:

                progress2 = 0;
                break;
            case DOWNLOAD_STATE.DOWNLOADING:
                // Fraction of bundles done: with 6 ball skins and 4 animal skins, 3 loaded bundles
                // give 3 / 10 = 0.3.
                progress2 = downloadingStep / (float)GetStepNumber();
                
                break;
            case DOWNLOAD_STATE.SUCCESS:
                progress2 = 1;
                break;
        }

        // The bar grows by 0.02 per frame while it is at or below the target, so it moves smoothly
        // and can pass the target by up to one step.
        progress3 = progress1 / GetStepNumber() + progress2;
        if (progressImage.fillAmount <= progress3)
        {
            progressImage.fillAmount += 0.02f;
        }

        // The shown percentage is clamped to the range 0 to 100.
        int percent = (int)(progressImage.fillAmount * 100); 
        if (percent > 100)
        {
           percent =100;
        }
        else if(percent <0)
        {
            percent = 0;
        }
        percentText.text = string.Format("{0}%", percent);

        timeOut += Time.deltaTime;

        // Every ten seconds the target progress is compared with the value from the last check. An
        // unchanged value restarts the whole download, and a changed one starts a new ten-second
        // window.
        if (timeOut >= 10)
        {
            if(lastProgress == progress3)
            {
                ReLoad();
            }
            else
            {
                lastProgress = progress3;
                timeOut = 0;
            }
        }
    }

    int GetStepNumber()
    {
        // One step per animal skin plus one per ball skin, matching the two loops in
        // DownloadAndCache.
        return Enum.GetValues(typeof(ANIMAL_SKINS)).Length + Enum.GetValues(typeof(BALL_SKINS)).Length;
    }

    public IEnumerator DownloadAndCache()
    {
        bool needToCheckClean = false;
        string oldVersionData = string.Empty;
        yield return new WaitForSeconds(1);

        while (!Caching.ready)
        {
            yield return null;
        }
        dlState = DOWNLOAD_STATE.DOWNLOADING;

        using (var wwwData = new WWW(GameGrobal.URL + "DataVersions.txt"))
        {
            yield return wwwData;

            if (wwwData.error != null)
            {
                dlState = DOWNLOAD_STATE.FAILED;
            }
            else
            {
                // The version file holds entries separated by ';', each written as "version:data",
                // for example "1.0:a;1.1:b".
                string[] gameVersions = wwwData.text.Split(';');
                string oldVersion = PlayerPrefs.GetString("gameVersion", "1.0");

                // The current version is stored before the comparison, so the next launch treats
                // it as the old one.
                PlayerPrefs.SetString("gameVersion", GameGrobal.gameVersion);

                if (oldVersion != GameGrobal.gameVersion)
                {
                    needToCheckClean = true;
                }
                bool ok = false;
                for (int i = 0; i < gameVersions.Length; i++)
                {
                    if (gameVersions[i].Split(':')[0] == oldVersion)
                    {
                        oldVersionData =  gameVersions[i].Split(':')[1];
                    }
                    if (gameVersions[i].Split(':')[0] == GameGrobal.gameVersion)
                    {
                        Singleton<Data>.main.bundleData = gameVersions[i].Split(':')[1];
                        ok = true;
                    }
                }
                // The cache is wiped whenever the data for the previously stored version differs
                // from the current version's data, including when the old version has no entry.
                if (oldVersionData != Singleton<Data>.main.bundleData)
                {                  
                    Caching.CleanCache();
                }
                // Without an entry for the current version the run is marked failed, but the
                // remaining stages still run.
                if (ok == false)
                {
                    dlState = DOWNLOAD_STATE.FAILED;
                }
            }
        }

        using (var www = new WWW(GameGrobal.GetBundleRootURL() + "AnimalSkinsBundlesVersions.txt"))
        {
            yield return www;
            if (www.error != null)
            {
                Singleton<Data>.main.animalSkinsVersionsList = null;
                dlState = DOWNLOAD_STATE.FAILED;
            }
            else
            {
                Singleton<Data>.main.animalSkinsVersionsList = Helper.StringToIntArray(www.text, ';');
            }
        }

        using (var www = new WWW(GameGrobal.GetBundleRootURL() + "BallSkinsBundlesVersions.txt"))
        {
            yield return www;
            if (www.error != null)
            {
                Singleton<Data>.main.ballSkinsVersionsList = null;
                dlState = DOWNLOAD_STATE.FAILED;
            }
            else
            {
                Singleton<Data>.main.ballSkinsVersionsList = Helper.StringToIntArray(www.text, ';');
            }
        }

        Singleton<Data>.main.animalSkinsNameList = Enum.GetNames(typeof(ANIMAL_SKINS));
        Singleton<Data>.main.ballSkinsNameList = Enum.GetNames(typeof(BALL_SKINS));

        // Failures in the version stages do not stop this loop; only the check after it ends the
        // coroutine early. A null loaded bundle marks failure and stops further loading.
        for (int i = 0; i < Enum.GetNames(typeof(BALL_SKINS)).Length; i++)
        {
            yield return StartCoroutine(Singleton<Data>.main.LoadBallSkinBundle((BALL_SKINS)i));

            downloadingStep++;

            if (Singleton<Data>.main.loadedBallSkinsBundles[i] == null)
            {
                dlState = DOWNLOAD_STATE.FAILED;
                break;
            }
        }
        // Loaded ball skin bundles are released once the loop ends, whether it finished or broke
        // off.
        Singleton<Data>.main.UnloadBallSkinsBundles();

        if (dlState == DOWNLOAD_STATE.FAILED)
        {
            yield break;
        }

        for (int i = 0; i < Enum.GetNames(typeof(ANIMAL_SKINS)).Length; i++)
        {
            yield return StartCoroutine(Singleton<Data>.main.LoadAnimalSkinBundle((ANIMAL_SKINS)i));

            

            downloadingStep++;

            if (Singleton<Data>.main.loadedAnimalSkinsBundles[i] == null)
            {
                dlState = DOWNLOAD_STATE.FAILED;
                break;
            }
        }
        Singleton<Data>.main.UnloadAnimalSkinsBundles();

        if (dlState != DOWNLOAD_STATE.FAILED)
        {
            dlState = DOWNLOAD_STATE.SUCCESS;
        }
    }

    IEnumerator WaitForDLAndStart()
    {
        // Waits until the download failed, or succeeded and the bar is also full, so the scene never
        // changes before the bar shows 100%.
        while (!(GetDLstate() == DOWNLOAD_STATE.FAILED || (GetDLstate() == DOWNLOAD_STATE.SUCCESS && progressImage.fillAmount >= 1)))
        {
            yield return null;
        }

        if (GetDLstate() == DOWNLOAD_STATE.FAILED)
        {
           
            // On failure the whole download starts over instead of entering the game.
            ReLoad();
            
        }
        else
        {
            SceneManager.LoadScene("Main");
        }
    }

}
