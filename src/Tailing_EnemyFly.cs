/*
 * Trail effect that follows a target every frame and shows one randomly chosen particle child. The
 * one-argument Init always despawns it after 4 seconds; the two-argument Init schedules a despawn
 * only for a positive time, and otherwise leaves that to Despawn. OnDisable clears the target and
 * hides the chosen child.
 */
using UnityEngine;

public class Tailing_EnemyFly : MonoBehaviour
{
    public Transform followTarget;
    public Transform[] particle;
    int choose;

    public void Init(Transform target)
    {
        followTarget = target;
        // choose is kept so that OnDisable hides the same child that was shown.
        choose = Random.Range(0, particle.Length);
        particle[choose].gameObject.SetActive(true);
        GamePoolManager.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(transform, 4f);
    }
    
    public void Init(Transform target, float despawnTime)
    {
        followTarget = target;
        choose = Random.Range(0, particle.Length);
        particle[choose].gameObject.SetActive(true);
        if(despawnTime > 0f)
        {
            GamePoolManager.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(transform, despawnTime);
        }
    }

    private void OnDisable()
    {
        followTarget = null;
        particle[choose].gameObject.SetActive(false);
    }

    void Update()
    {
        if (followTarget)
        {
            transform.position = followTarget.position;
        }
    }

    public void Despawn(float despawnTime)
    {
        GamePoolManager.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(transform, despawnTime);
    }
}
