/*
 * Grows an inner projector from zero to a target size inside an outer projector that is fixed at
 * that size, then returns itself to the effect pool. The growth either runs in ProjectorSizeChange
 * over a given time, scaled and pausable, or is driven from outside through TweenUpdate with a 0
 * to 1 percentage.
 */
using System.Collections;
using UnityEngine;

public class ProjectorTip : MonoBehaviour, DoTimeEvent
{
    public Projector baseProjector;
    public Projector changeProjector;
    public float size;
    public float time;

    float progress;
    float startTime;
    float dropNeedTime;
    float targetSize;
    bool isPause;
    float timeScale;

    /// <summary>
    /// This overload only sets the sizes; growth has to come from TweenUpdate calls.
    /// </summary>
    public void Init(float projectorSize)
    {
        isPause = false;
        targetSize = projectorSize;
        changeProjector.orthographicSize = 0f;
        baseProjector.orthographicSize = projectorSize;
    }

    public void Init(float projectorSize, float needTime, float timeScale)
    {
        isPause = false;
        this.timeScale = timeScale;
        dropNeedTime = needTime;
        targetSize = projectorSize;
        changeProjector.orthographicSize = 0f;
        baseProjector.orthographicSize = projectorSize;
        StartCoroutine("ProjectorSizeChange");
    }

    IEnumerator ProjectorSizeChange()
    {
        progress = 0f;
        startTime = 0f;
        while (progress < 1f)
        {
            if (!isPause)
            {
                // Progress is computed before the time step, so the first pass shows size 0. With
                // needTime 1 and timeScale 0.5, the growth takes about 2 seconds of polling.
                progress = startTime / dropNeedTime;
                changeProjector.orthographicSize = Mathf.Lerp(0f, targetSize, progress);
                startTime += GameGrobal.deltaTime * timeScale;
            }
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }

        // Holds briefly at full size before despawning.
        yield return new WaitForSeconds(0.1f);
        GamePoolManager.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(transform);
    }

    public void TweenUpdate(float percentage)
    {
        // For example, percentage 0.25 with a target of 8 gives size 2; at 1 or more the tip
        // despawns.
        changeProjector.orthographicSize = percentage * targetSize;
        if(percentage >= 1f)
        {
            GamePoolManager.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(transform);
        }
    }

    public void Pause(bool pause)
    {
        isPause = pause;
    }
    public void Interrupt()
    {
        isPause = true;
        StopCoroutine("ProjectorSizeChange");
        // The guard avoids despawning an instance the pool no longer holds.
        if (GamePoolManager.main.GetPool(GamePoolManager.PoolType.EffectPool).IsSpawned(transform))
        {
            GamePoolManager.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(transform);
        }
    }
    public void SetTimeScale(float timeScale)
    {
        this.timeScale = timeScale;
    }
}
