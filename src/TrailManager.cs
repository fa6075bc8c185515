/*
 * Lays trail segments behind the ball. LaunchTrail starts ICreateTrail and restarts a DoInvoke,
 * built in Start, that calls StopCreate after GameGrobal.trailTime. The coroutine wakes every
 * GameGrobal.deltaTime seconds and places a Trail at the ball when creation is not paused and more
 * than 0.05 s have passed. It then calls Init on the segment and records it. Segments take
 * themselves off the list through RemoveTrail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrailManager : Singleton<TrailManager>,DoTimeEvent
{
    public List<Trail>                 trailList = new List<Trail>();

    private bool                       isPuase;
    private DoInvoke                   createTrailInvoke;
    private float                      lastCreateTime;
    private float                      createTrailInterval = 0.05f;

    void Start()
    {
        isPuase = false;
        createTrailInvoke = new DoInvoke(this, "StopCreate", GameGrobal.trailTime);
    }

    public void LaunchTrail()
    {
        // Starting the clock now means the first segment appears after 0.05 s, not at once.
        lastCreateTime = Time.time;
        StartCoroutine("ICreateTrail");
        createTrailInvoke.RestartInvoke();
    }

    private void StopCreate()
    {
        StopCoroutine("ICreateTrail");
    }

    private IEnumerator ICreateTrail()
    {
        while (true)
        {
            // If deltaTime were 0.02, the wakes at 0.02 s and 0.04 s would not pass the check, and
            // 0.06 s would. That gives one segment about every third wake.
            if (!isPuase && Time.time - lastCreateTime > createTrailInterval)
            {
                lastCreateTime = Time.time;
                Transform trailTemp = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).
                    Spawn("Trail", Singleton<GameManager>.main.ballInformation.GetPosition(), Quaternion.identity);
                Trail trailScript = trailTemp.GetComponent<Trail>();
                trailScript.Init();
                // Spawned segments are added directly, without AddTrail's duplicate check.
                trailList.Add(trailScript);
            }
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }

    #region DoTimeEvent
    public void Pause(bool pause)
    {
        // The flag only gates spawning. The StopCreate timer keeps counting.
        isPuase = pause;
    }

    public void Interrupt()
    {
        
    }

    public void SetTimeScale(float timeScale)
    {
       
    }
    #endregion
    public void AddTrail(Trail trail)
    {
        if(!trailList.Contains(trail))
        {
            trailList.Add(trail);
        }
    }

    public void RemoveTrail(Trail trail)
    {
        if(trailList.Contains(trail))
        {
            trailList.Remove(trail);
        }
    }
}
