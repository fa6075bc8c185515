/*
 * Brings the bear in by dropping a spinning ice cube from 50 units above its spot over 3 seconds,
 * while a projector tip follows the fall's progress; the bear's body, collider, agent and movement
 * stay off until the cube lands in FallOver. FallOver then either schedules StartAction 0.3
 * seconds later or, during black-hole time, passes the bear straight to the black-hole effect.
 * Once moving, the CheckOutRange coroutine chases the ball while it is within 15 units. Beyond
 * that the bear stops and throws an ice cube at a random point near the ball, at most once every 5
 * seconds. Pause and time scale are forwarded to both tweens and the delayed start, and every
 * disabling event ends in DiedAction, which halts the fall, the pending start and the distance
 * loop.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BearMove : NormalEnemyMove {

    /// <summary>
    /// Spawn point for thrown ice cubes in AttackBall.
    /// </summary>
    public Transform iceCubeFirePosition;
    /// <summary>
    /// Reset in Init and set only in FallOver, so it is true exactly once the falling cube has
    /// landed.
    /// </summary>
    public bool fallDownOver;

    /// <summary>
    /// At or within this distance from the ball the bear chases; beyond it the bear stops and
    /// attacks instead.
    /// </summary>
    private float checkRange = 15;
    private float fallNeedTime = 3;
    private float fallHeight = 50;
    private float rotateNeedTime = 2;
    /// <summary>
    /// Minimum seconds between attack starts, compared against Time.time in CheckOutRange.
    /// </summary>
    private float attackInterval = 5;

    /// <summary>
    /// Starts at 0, so the first attack can begin as soon as Time.time exceeds attackInterval.
    /// </summary>
    private float lastAttackTime;

    private Tween iceCubeMoveTween;
    private Tween iceCubeRotateTween;
    /// <summary>
    /// Set when an attack starts and cleared only by AttackOver; while true, CheckOutRange makes no
    /// decisions at all.
    /// </summary>
    private bool _isAttacking;

    private DoInvoke startActionInvoke;

    /// <summary>
    /// Chosen in CheckOutRange when an attack starts and read later by AttackBall, so both use the
    /// same target.
    /// </summary>
    private Vector3 fireTargetPosition;

    /// <summary>
    /// Body and freeze renderers, hidden during the fall so only the ice cube is visible.
    /// </summary>
    private System.Collections.Generic.List<Renderer> hideRenererList = new System.Collections.Generic.List<Renderer>();

    public override void Init ()
    {
        fallDownOver = false;

        startActionInvoke = new DoInvoke(this, "StartAction", 0.3f);

        _isAttacking = false;

        // Renderers are added on every Init call; the list is never cleared here.
        hideRenererList.Add(info.BodyScript().bodyMesh);
        hideRenererList.AddRange(info.EffectScript().freezeRenderer);
        SetHideRendererEnable(false);

        // Movement, nav agent and collider stay off during the fall so the bear can neither move
        // nor be hit.
        SetMoveEnable(false);
        SetAgentEnable(false);
        info.BodyScript().SetColliderEnable(false);

        // The cube starts fallHeight above the bear, and the move tween carries it down to
        // tra.position linearly over fallNeedTime.
        Transform iceCube = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Bear Ice Cube", tra.position + Vector3.up * fallHeight, Quaternion.identity);
        iceCube.localScale = Vector3.one * 0.76f;
        // On landing the cube is returned to the pool before FallOver reveals the bear.
        iceCubeMoveTween = iceCube.DOMove(tra.position, fallNeedTime).SetEase(Ease.Linear).OnComplete(()=> {
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(iceCube);
            FallOver();
        });
        // Adds 359 degrees about the world Y axis every 2 seconds and loops forever (-1); FallOver
        // kills it.
        iceCubeRotateTween = iceCube.DORotate(new Vector3(0, 359, 0), rotateNeedTime, RotateMode.WorldAxisAdd).SetEase(Ease.Linear).SetLoops(-1);

        Transform projectorTip = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Projector Tip", tra.position, Quaternion.identity);
        ProjectorTip projectorTipScirpt = projectorTip.GetComponent<ProjectorTip>();
        projectorTipScirpt.Init(3);
        // Feeds the fall's elapsed fraction to the tip each update, for example 0.5 at 1.5 seconds
        // into the 3-second fall.
        iceCubeMoveTween.OnUpdate(()=> {
            projectorTipScirpt.TweenUpdate(iceCubeMoveTween.ElapsedPercentage());
        });

        // Applies the current time scale at creation, so a fall that begins during a slowdown
        // matches it.
        iceCubeMoveTween.SetTimeScale(timeScale);
        iceCubeRotateTween.SetTimeScale(timeScale);
    }

    void FallOver()
    {
        fallDownOver = true;
        Singleton<GameManager>.main.ShortShakePhoneAndCamera();
        SetHideRendererEnable(true);
        iceCubeRotateTween.Kill();

        // Outside black-hole time the bear starts acting after the 0.3-second delay; during it,
        // StartAction is skipped and the location marker is shown before the black-hole effect
        // takes over.
        if (!Singleton<BlackHoleManager>.main.isBlackHoleTime)
        {
            startActionInvoke.RestartInvoke();
        }
        else
        {
            info.LocationScript().SetLocalDisplay(true);
            info.BlackHoleEffect();
        }
    }

    void StartAction()
    {
        // Turns on everything Init turned off, then restores the original speed and hands off to
        // PrepareMove.
        SetMoveEnable(true);
        SetAgentEnable(true);
        SetAgentSpeed(GetOriginalSpeed());
        info.BodyScript().SetColliderEnable(true);
        info.LocationScript().SetLocalDisplay(true);
        PrepareMove();
    }

    protected override void StartMove()
    {
        // Replaces the base behaviour: it marks the bear as started and runs the distance loop.
        info.SetStartAction(true);
        // Started by name so that StopCoroutine("CheckOutRange") in DiedAction can end it.
        StartCoroutine("CheckOutRange");
    }

    IEnumerator CheckOutRange()
    {
        while (true)
        {
            // While paused or mid-attack the loop only waits and makes no decisions.
            if (!isPause && !_isAttacking)
            {
                               if (Vector3.Distance(tra.position, Singleton<GameManager>.main.ballInformation.GetPosition()) > checkRange)
                {
                    // For example, with lastAttackTime at 10 the next attack can start only once
                    // Time.time passes 15.
                    if (Time.time - lastAttackTime > attackInterval)
                    {
                        lastAttackTime = Time.time;
                        _isAttacking = true;
                        // The offset is up to 15 units; its x goes to world x and its y goes to
                        // world z, so it lies on the ground plane.
                        Vector2 randomCircle = Random.insideUnitCircle * 15;
                        fireTargetPosition = Singleton<GameManager>.main.ballInformation.GetGroundPosition();
                        fireTargetPosition.x += randomCircle.x;
                        fireTargetPosition.z += randomCircle.y;
                        tra.LookAt(Helper.ResetVector3Y(fireTargetPosition, tra.position.y));
                        info.AnimationScript().SetTriggerAnimation("AttackTrigger");
                    }

                    // Out of range the bear stops chasing even when no attack is ready yet.
                    if (isChasing)
                    {
                        StopMove();
                        info.AnimationScript().SetWalkEnabled(false);
                    }
                }
                else
                {
                    if (!isChasing)
                    {
                        Chasing();
                    }
                }
            }
            // Polls every GameGrobal.deltaTime seconds.
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }

    public override void Died()
    {
        base.Died();
        DiedAction();
    }

    public override void FreezeComing()
    {
        base.FreezeComing();
        DiedAction();
    }

    void AttackBall()
    {        
        Transform iceCube = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Bear Ice Cube", iceCubeFirePosition.position, Quaternion.identity);
        iceCube.localScale = Vector3.one * 0.76f;
        BearIceCube iceCubeScript = iceCube.GetComponent<BearIceCube>();
        // Every throw asks the manager, and each true answer takes one slot of its cap; the answer
        // is passed on to Throw.
        iceCubeScript.Throw(tra, Singleton<BearThrowIceCubeManager>.main.ThrowEnabled(), fireTargetPosition);
    }

    void AttackOver()
    {
        _isAttacking = false;
    }

    void SetHideRendererEnable(bool enabled)
    {
        // Each renderer in the list must carry a HideRenderer component, because both are toggled
        // together.
        foreach (Renderer _renderer in hideRenererList)
        {
            _renderer.enabled = enabled;
            _renderer.GetComponent<HideRenderer>().enabled = enabled;
        }
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        iceCubeMoveTween.Pause(pause);
        iceCubeRotateTween.Pause(pause);
        startActionInvoke.Pause(pause);
    }

    public override void Interrupt()
    {
        base.Interrupt();
        DiedAction();
    }

    void DiedAction()
    {
        // Stops both fall tweens, cancels a pending StartAction and ends the distance loop, so it
        // works whether the bear is still falling or already moving.
        iceCubeMoveTween.Interrupt(false);
        iceCubeRotateTween.Interrupt(false);
        startActionInvoke.CancelInvoke();
        StopCoroutine("CheckOutRange");
    }

    public override void SetTimeScale(float timeScale)
    {
        base.SetTimeScale(timeScale);
        iceCubeMoveTween.SetTimeScale(timeScale);
        iceCubeRotateTween.SetTimeScale(timeScale);
    }

    public override void TornadoComing()
    {
        base.TornadoComing();
        DiedAction();
    }

    public override void BlackHoleEffect()
    {
        base.BlackHoleEffect();
        DiedAction();
    }

    public override void BlackHoleDisapperDropOnGround()
    {
        // Resumes only a living bear; if it never started acting (for example, it landed during
        // black-hole time), movement and speed are enabled first, then StartMove restarts the
        // distance loop.
        if (!info.IsDied())
        {
            base.BlackHoleDisapperDropOnGround();
            if (!info.IsStartAction())
            {
                SetMoveEnable(true);
                SetAgentSpeed(GetOriginalSpeed());
            }
            StartMove();
        }
    }

    public override void Dizziness()
    {
        base.Dizziness();
        DiedAction();
    }

    /// <summary>
    /// Same recovery path as the black-hole drop: only a living bear resumes, and one that never
    /// started is enabled first.
    /// </summary>
    public override void DizzinessOver()
    {
        if (!info.IsDied())
        {
            base.DizzinessOver();
            if (!info.IsStartAction())
            {
                SetMoveEnable(true);
                SetAgentSpeed(GetOriginalSpeed());
            }
            StartMove();
        }
    }
}
