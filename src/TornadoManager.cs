/*
 * Runs the tornado skill. LaunchTornado registers this manager as a time event, clears the
 * captured enemies, shows the tornado and restarts a DoInvoke, built in Start, that calls
 * TornadoDisapper after GameGrobal.tornadoTime. TornadoDisapper hides the tornado, replays the
 * boom, notifies each captured enemy's effect script and unregisters the manager. Pause and
 * SetTimeScale pass straight to that timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class TornadoManager :  Singleton<TornadoManager>, DoTimeEvent
{
	public GameObject tornadoObj;
	public GameObject tornadoBoomObj;
    private DoInvoke tornadoDisapperInvoke;

    //存放所有进入龙卷风气流的NomalEnemy
    List<NormalEnemyInformation> enterTornadoNormalEnemyList = new List<NormalEnemyInformation>();

    public void LaunchTornado()
    {
        Singleton<GameManager>.main.AddTimeEvent<TornadoManager>(this);
        enterTornadoNormalEnemyList.Clear();
        TornadoEnabled(true);
        tornadoDisapperInvoke.RestartInvoke();
    }

    public void TornadoDisapper()
    {
        TornadoEnabled(false);
        // Switching the boom object off and back on enables it afresh, even if it was still active
        // from an earlier tornado.
        tornadoBoomObj.SetActive(false);
        tornadoBoomObj.SetActive(true);
        enterTornadoNormalEnemyList.ForEach(info =>
        {
            info.EffectScript().TornadoDisapper();
        });
        Singleton<GameManager>.main.RemoveTimeEvent<TornadoManager>(this);
    }

    public void Interrupt()
    {
        tornadoDisapperInvoke.Pause(true);
    }

    public void Pause(bool pause)
    {
        tornadoDisapperInvoke.Pause(pause);
    }

    public void SetTimeScale(float timeScale)
    {
        tornadoDisapperInvoke.SetTimeScale(timeScale);
    }

    private void TornadoEnabled(bool enabled)
    {
        tornadoObj.SetActive(enabled);
    }

    public void EnterTornado(NormalEnemyInformation info)
    {
        // Nothing checks for duplicates, so an enemy added twice is notified twice when the
        // tornado ends.
        enterTornadoNormalEnemyList.Add(info);
    }

    void Start()
    {
        tornadoDisapperInvoke = new DoInvoke(this, "TornadoDisapper", GameGrobal.tornadoTime);
    }

}
