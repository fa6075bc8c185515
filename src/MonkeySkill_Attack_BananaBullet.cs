/*
 * A thrown banana that spins while it sweeps along a curve past a point ahead of the thrower, then
 * drifts away and returns to the boss effect pool. Fire builds a three-point Catmull-Rom path and
 * registers the bullet for game time events. When that path completes, FlyFarAway starts a second
 * tween, and only its completion runs the thrower's callback, unregisters the bullet and despawns
 * it. Interrupt ends either stage early without the callback. Pause and SetTimeScale act on
 * whichever tween is current, and the stored timeScale also drives the spin and the second tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;

public class MonkeySkill_Attack_BananaBullet : BulletEvent,DoTimeEvent
{
    /// <summary>
    /// Angles used for the side waypoints; which side gets which angle depends on the throwing
    /// hand.
    /// </summary>
    public float leftAngle = 10;
    public float rightAngle = 45;
    public float distance;
    public float needTime;
    private Tween _tween;
    private Vector3 farwayDirection;
    private UnityEngine.Events.UnityAction tweenOverAction;
    private bool isPause;
    private float timeScale = 1;
    void OnEnable()
    {
        StartCoroutine("Rotate");
        transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
    }
    void OnDisable()
    {
        _tween.Kill();
        StopCoroutine("Rotate");
    }
    public void Fire(Vector3 direction, bool isLeftHand, UnityEngine.Events.UnityAction tweenOverAction)
    {
        Singleton<GameManager>.main.AddTimeEvent<MonkeySkill_Attack_BananaBullet>(this);
        this.tweenOverAction = tweenOverAction;
        // The end point lies distance ahead along the throw direction. The side waypoints use the
        // same direction rotated left and right, at 0.8 of that distance.
        Vector3 endPosition =Helper.GetVectorPosition(transform.position, direction, distance);
        Vector3 tmpLeftDiretion = Helper.GetVectorRotateAngle(Direction.Left, new Vector2(direction.x, direction.z), isLeftHand ? rightAngle : leftAngle);
        Vector3 tmpRightDiretion = Helper.GetVectorRotateAngle(Direction.Right, new Vector2(direction.x, direction.z), isLeftHand ? leftAngle : rightAngle);
        Vector3 leftDestination = Helper.GetVectorPosition(transform.position, tmpLeftDiretion, distance * 0.8f);
        leftDestination.y = 4;
        Vector3 rightDestination = Helper.GetVectorPosition(transform.position, tmpRightDiretion, distance * 0.8f);
        rightDestination.y = 4;
        // The end point is kept at height 4 or above, and both side waypoints are then placed
        // halfway between it and the start height. For a start at 2 and an end raised to 4, they
        // sit at 3, overriding the 4 set just above.
        endPosition.y = Mathf.Clamp(endPosition.y, 4, 1000);
        leftDestination.y = rightDestination.y = (endPosition.y + transform.position.y) / 2;
        // A left-hand throw runs left waypoint, end point, right waypoint; a right-hand throw runs
        // the reverse. Both move at constant speed over needTime.
        _tween = transform.DOPath(new Vector3[] { isLeftHand ? leftDestination : rightDestination, endPosition, isLeftHand ? rightDestination : leftDestination }, needTime, PathType.CatmullRom, PathMode.Full3D, 2, Color.red).SetEase(Ease.Linear);
        // The drift continues outward from the end point toward the last waypoint.
        farwayDirection = (isLeftHand ? rightDestination : leftDestination) - endPosition;
        _tween.OnComplete(FlyFarAway);
    }

    private void FlyFarAway()
    {
        _tween = transform.DOMove(Helper.GetVectorPosition(transform.position, farwayDirection, distance *2), 10);
        // The new tween does not carry the previous tween's time scale, so the stored value is
        // applied.
        _tween.timeScale = timeScale;
        _tween.OnComplete(() =>
        {
            if (tweenOverAction != null)
                tweenOverAction.Invoke();
            Singleton<GameManager>.main.RemoveTimeEvent<MonkeySkill_Attack_BananaBullet>(this);
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BossSkillEffectPool).Despawn(transform);
        
        });
    }
    /// <summary>
    /// The spin is applied per frame, scaled by timeScale and skipped while paused.
    /// </summary>
    IEnumerator Rotate()
    {
        while (true)
        {
            if (!isPause)
                transform.Rotate(0, -20*timeScale, 0, Space.Self);
            yield return new WaitForEndOfFrame();
        }
    }

    public void Interrupt()
    {
        // Only a tween that is still running is stopped here, and the thrower's callback is not
        // invoked.
        if (_tween != null && !_tween.IsComplete())
        {
            _tween.Kill();
            Singleton<GameManager>.main.RemoveTimeEvent<MonkeySkill_Attack_BananaBullet>(this);
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BossSkillEffectPool).Despawn(transform);
        }
    }

    public override void HitBall()
    {
        base.HitBall();
        // Each hit costs the ball 20 health, labelled banana_hurt.
        Singleton<GameManager>.main.ballInformation.SetBlood(-20, "banana_hurt");
    }

    public void Pause(bool pause)
    {
        isPause = pause;
        _tween.Pause(pause);
    }

    public void SetTimeScale(float timeScale)
    {
        this.timeScale = timeScale;
        _tween.timeScale = timeScale;
    }
}
