/*
 * Flies a thrown ice cube along a DOTween path from a bear toward a target, takes blood from the
 * snow ball while the two overlap, and despawns the cube into the effect pool when the path ends.
 * Throw registers the cube with GameManager's time events, so global pause, interrupt and
 * time-scale changes reach its tween. Throw must run before Pause, Interrupt or SetTimeScale,
 * because those act on the tween Throw creates. When throwEnable is true, the path lands on the
 * target and a projector tip there follows the flight's progress. Otherwise the path stops in the
 * air above the target.
 */
using UnityEngine;
using DG.Tweening;

public class BearIceCube : MonoBehaviour, DoTimeEvent
{
    private Tween iceCubeAttackMoveTween;

    /// <summary>
    /// Height added above both the midpoint and the target point, which gives the flight its arc.
    /// </summary>
    private float attackHeight = 20f;

    /// <summary>
    /// With SetSpeedBased(true), DOPath reads this as a speed in units per second, not as a
    /// duration.
    /// </summary>
    private float attackIceCubeFlySpeed = 30.0f;

    private float timeScale = 1;

    void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("Snow Ball"))
        {
            // OnTriggerStay fires on every physics step while the colliders overlap, so the -20 is
            // applied repeatedly during contact.
            Singleton<GameManager>.main.ballInformation.SetBlood(-20, "");
        }
    }

    public void Throw(Transform bear, bool throwEnable, Vector3 targetPosition)
    {
        timeScale = Singleton<GameManager>.main.fbTimeScale;
        Singleton<GameManager>.main.AddTimeEvent(this);
        Vector3[] movements;
        if (throwEnable)
        {
            movements = new Vector3[3];
            // The arc's apex is the midpoint raised by attackHeight. For example, a bear at
            // (0,0,0) and a target at (10,0,20) give (5,20,10).
            movements[0] = new Vector3((bear.position.x + targetPosition.x) / 2, (bear.position.y + targetPosition.y) / 2 + attackHeight, (bear.position.z + targetPosition.z) / 2);
            movements[1] = new Vector3(targetPosition.x, targetPosition.y + attackHeight, targetPosition.z);
            movements[2] = targetPosition;
        }
        else
        {
            // With only two points, the path ends at (target.x, target.y + attackHeight, target.z)
            // and the cube never comes down.
            movements = new Vector3[2];
            movements[0] = new Vector3((bear.position.x + targetPosition.x) / 2, (bear.position.y + targetPosition.y) / 2 + attackHeight, (bear.position.z + targetPosition.z) / 2);
            movements[1] = new Vector3(targetPosition.x, targetPosition.y + attackHeight, targetPosition.z);
        }
        // Catmull-Rom curves smoothly through the waypoints, starting from the cube's current
        // position.
        iceCubeAttackMoveTween = transform.DOPath(movements, attackIceCubeFlySpeed, PathType.CatmullRom, PathMode.Full3D, 2)
        .SetEase(Ease.Linear).SetSpeedBased(true);
        // Uses the fbTimeScale read at the top of Throw, so the new tween starts at the current
        // global speed.
        iceCubeAttackMoveTween.SetTimeScale(timeScale);
        if (throwEnable)
        {
            // The tip is spawned at the landing point and marks where the cube will hit.
            Transform tip = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Projector Tip", targetPosition, Quaternion.identity);
            ProjectorTip projectorTipScirpt = tip.GetComponent<ProjectorTip>();
            projectorTipScirpt.Init(3.0f);
            iceCubeAttackMoveTween.OnUpdate(delegate
            {
                // ElapsedPercentage goes from 0 to 1 along the path, so the tip's state follows
                // the cube's progress.
                projectorTipScirpt.TweenUpdate(iceCubeAttackMoveTween.ElapsedPercentage());
            });
            // Runs whenever the tween is killed, so the tip is told to stop even if the flight is
            // cut short.
            iceCubeAttackMoveTween.OnKill(delegate
            {
                projectorTipScirpt.Interrupt();
            });
            iceCubeAttackMoveTween.OnComplete(delegate
            {
                throwEnable = false;
                // Only cubes that land notify BearThrowIceCubeManager. Cubes that stay airborne
                // just unregister and despawn.
                Singleton<BearThrowIceCubeManager>.main.RemoveIceCube();
                Singleton<GameManager>.main.RemoveTimeEvent(this);
                Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(transform);
            });
        }
        else
        {
            iceCubeAttackMoveTween.OnComplete(delegate
            {
                Singleton<GameManager>.main.RemoveTimeEvent(this);
                Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(transform);
            });
        }
    }

    public void Pause(bool pause)
    {
        // Dereferences the tween, so calling this before Throw has set it throws.
        iceCubeAttackMoveTween.Pause(pause);
    }

    public void Interrupt()
    {
        iceCubeAttackMoveTween.Interrupt(false);
    }

    public void SetTimeScale(float timeScale)
    {
        iceCubeAttackMoveTween.SetTimeScale(timeScale);
    }
}
