/*
 * A pooled trail segment whose capsule collider shrinks after a delay. Init resets the radius,
 * registers the segment with GameManager and restarts a 1.5 s DoInvoke that calls
 * StartReduceRadius. That method lerps the radius from its start value to 0.24 over 0.5 s.
 * ReduceOver then removes the segment from TrailManager and despawns it. InterruptSkill skips
 * straight to ReduceOver.
 */
using UnityEngine;

public class Trail : MonoBehaviour, DoTimeEvent {
    private CapsuleCollider                     _collider;

    private DoInvoke                            reduceRaudisInvoke;
    private float                               endRadius = 0.24f;
    private float                               startRadius;
    private float                               reduceNeedTime = 0.5f;
    private float                               reduceDelayTime = 1.5f;
    private bool                                isPuase;

    private DoEnumerator                        reduceRadiusEnumerator;

    void Awake()
    {
        _collider = GetComponent<CapsuleCollider>();
        reduceRaudisInvoke = new DoInvoke(this, "StartReduceRadius", reduceDelayTime);
        // The prefab's radius is recorded once, so every reuse starts again from the same size.
        startRadius = _collider.radius;
    }

    public void Init()
    {
        isPuase = false;
        _collider.radius = startRadius;
        Singleton<GameManager>.main.AddTimeEvent<Trail>(this);
        reduceRaudisInvoke.RestartInvoke();
    }

    private void StartReduceRadius()
    {
        reduceRadiusEnumerator = new DoEnumerator(this,
            Helper.FloatLerp(startRadius, endRadius, reduceNeedTime, (current, progress) =>
                {
                    _collider.radius = current;
                }), ReduceOver);
    }

    public void InterruptSkill()
    {
        if(reduceRadiusEnumerator != null)
        {
            reduceRadiusEnumerator.Stop();
        }
        reduceRaudisInvoke.CancelInvoke(false);
        ReduceOver();
    }

    void ReduceOver()
    {
        Singleton<TrailManager>.main.RemoveTrail(this);
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).Despawn(transform);
    }

    public void Pause(bool pause)
    {
        // Only the delay timer is paused here; a shrink already running through
        // reduceRadiusEnumerator is not touched.
        isPuase = pause;
        reduceRaudisInvoke.Pause(pause);
    }

    public void Interrupt()
    {
        reduceRaudisInvoke.CancelInvoke(false);
    }

    public void SetTimeScale(float timeScale)
    {
        reduceRaudisInvoke.SetTimeScale(timeScale);
    }

}
