/*
 * Drives a normal enemy's reactions to special attacks: a knock-back flight, freezing, a tornado
 * orbit, the black-hole pull and spin, a dizzy hop and virus damage. Each reaction goes through
 * info to the mover, animator, body and blood scripts, and switches the enemy between navmesh
 * agent control and rigidbody physics. Tornado and black-hole motion run as endless coroutines
 * that rewrite the transform each tick. DoEnumerator float lerps change the shared fields those
 * coroutines read: radius, height and progress. Init must run before the other methods, because it
 * caches tran and creates the freeze timer that Died, Freeze, Pause and Interrupt use.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class NormalEnemyEffect : EnemyEffect
{
    private float tornadoFlyHeight = 5;//來到龍捲風上方的高度
    private float tornadoFlyHeightNeedTime = 5;//來到龍捲風上方的時間
    private float tornadoReelMaxiSpeed = 12;//最大捲起速度　
    /// <summary>
    /// Added to the orbit angle on every tornado tick.
    /// </summary>
    private float tornadoReelSpeed = 12;  //捲起速度
    /// <summary>
    /// Overwritten in TornadoEffect with a random value from 0.5 to 1. It is the fraction of the
    /// entry distance that the orbit radius shrinks to.
    /// </summary>
    private float tornadoInsetPercent = 1; //螺旋寬度
    /// <summary>
    /// Size of the impulse applied in Fly.
    /// </summary>
    private float _flyForce = 40;
    /// <summary>
    /// Size of the impulse toward the black hole in BlackHoleEffect.
    /// </summary>
    private float blackHoleFlyForce = 10;
    /// <summary>
    /// Peak spiral radius, reached halfway through the inset phase.
    /// </summary>
    private float blackHoleInsetRotateMaxiRadius = 8f;
    /// <summary>
    /// Total inset duration, split into two equal lerp phases.
    /// </summary>
    private float blackHoleInsetNeedTime = 2;
    /// <summary>
    /// Passed to GetVectorRotateAngle on each spin tick.
    /// </summary>
    private float blackHoleInsetRotateSpeed = 15;
    private float dizziFlyHeight = 3;
    private float dizziFlyNeedTime = 0.8f;
    /// <summary>
    /// Easing curve for the dizzy hop tween.
    /// </summary>
    public AnimationCurve dizziCurve;
    DG.Tweening.Tween dizziTween;





    public Material normal;
    public Material freeze;
    public Material freezeRendererNormalMaterial;
    public Material freezeRendererFreezeMaterial;

    /// <summary>
    /// Horizontal distance from the tornado centre at entry. After entry, the lerps turn it into
    /// the live orbit radius.
    /// </summary>
    private float enterTornadoDistance;
    /// <summary>
    /// Torque axis that ItemTorque applies every frame.
    /// </summary>
    private Vector3 _flyTurnDirection;

    string[] flySound = { "normal enemy fly died 1", "normal enemy fly died 2", "normal enemy fly died 3", "normal enemy fly died 4", "normal enemy fly died 5" };

    /// <summary>
    /// Counts down GameGrobal.freezeTime, then calls FreezeOver.
    /// </summary>
    DoInvoke freezeOverInvoke;

    /// <summary>
    /// Starts at the enemy's height. Each tick it is moved to the tornado target with the lerped
    /// height.
    /// </summary>
    private Vector3 tornadoCenterPosition;
    private Tailing_EnemyFly tornadoTailingScript;
    DoEnumerator tornadoFlyFloatLerp;
    DoEnumerator tornadoInsetFloatLerp;
    Transform tornadoCenterTarget;

    Transform tran;


    /// <summary>
    /// Holds the current black-hole lerp phase, and is replaced when the phase changes.
    /// </summary>
    DoEnumerator blackHoleFlyCenterDistanceFloatLerp;
    float blackHoleInsetRotateRadius;
    /// <summary>
    /// Spiral centre interpolation factor, driven across both inset phases.
    /// </summary>
    float blackHoleInsetProgress;
    public override void Died()
    {
        base.Died();
        info.MoveScript().FreezePosition(false);
        // Cancels a pending freeze timeout, so FreezeOver cannot kill the enemy a second time.
        freezeOverInvoke.CancelInvoke();
    }

    public override void Init()
    {
        base.Init();
        tran = transform;
        freezeOverInvoke = new DoInvoke(this, "FreezeOver", GameGrobal.freezeTime);
        freezeEnabled = true;
        // Starts with the normal materials on the body and the freeze renderers.
        SetFreezeState(false);
    }

    void OnDisable()
    {
        // Stops the endless torque loop that Fly started.
        StopCoroutine("ItemTorque"); 
    }
    public void Fly(Vector3 targetPosition)
    {
        Singleton<SoundManager>.main.PlaySound(flySound[UnityEngine.Random.Range(0, flySound.Length)], 0.03f, true);

        ((NormalEnemyMove)info.MoveScript()).FlyComing();
        ((NormalEnemyMove)info.MoveScript()).StopMove();
        // Turns off animation and the nav agent and makes the rigidbody non-kinematic, so the
        // impulse below can move the body.
        info.AnimationScript().SetEnabled(false);
        info.MoveScript().GetAgent().enabled = false;
        info.BodyScript().GetRigidbody().isKinematic = false;
        StartCoroutine("ItemTorque");

        // The target is flattened to the enemy's height, so this is a horizontal direction away
        // from it. Example: an enemy at (0,0,0) with a target at (3,5,0) gives (-1,0,0).
        Vector3 flyDirection = (transform.position - Helper.ResetVector3Y(targetPosition, transform.position.y)).normalized;
        // Derives the spin axis from the flat flight direction.
        _flyTurnDirection = Helper.GetVectorRotateAngle(Direction.Right, new Vector2(flyDirection.x, flyDirection.z), 90);

        
        // Adds an upward 0.5. For (-1,0,0) this gives (-1,0.5,0), which normalises to about
        // (-0.89,0.45,0), a launch about 27 degrees above horizontal.
        flyDirection = (transform.position - Helper.ResetVector3Y(targetPosition, transform.position.y)).normalized + Vector3.up* 0.5f;
        info.BodyScript().GetRigidbody().AddForce(_flyForce * flyDirection.normalized, ForceMode.Impulse);

        // Counts one combo point and returns the enemy to the pool after 5 seconds.
        info.DespawnSelf(1, 5);
    }
    IEnumerator ItemTorque()
    {
        while (true)
        {
            // The impulse torque is added every frame, so spin keeps building until the coroutine
            // stops.
            info.BodyScript().GetRigidbody().AddTorque(_flyTurnDirection * 20, ForceMode.Impulse);
            yield return new WaitForEndOfFrame();
        }
    }
    public override void Freeze()
    {
        // Does nothing when freezing is disabled or the enemy is already dead.
        if (!freezeEnabled) return;
        if (info.IsDied()) return;
        // Ends any dizzy hop first, so it cannot move a frozen body.
        info.DizzinessInterrupt();
        ((NormalEnemyMove)info.MoveScript()).StopMove();
        SetFreezeState(true);
        info.MoveScript().FreezePosition(true);
        ((NormalEnemyMove)info.MoveScript()).FreezeComing();
        info.AddState(NormalEnemyState.Freeze);
        info.AnimationScript().SetAnimatorSpeed(0.00001f);
        info.MoveScript().GetAgent().velocity = Vector3.zero;

        // Restarts the countdown. When it runs out, FreezeOver kills the enemy.
        freezeOverInvoke.RestartInvoke();
    }
    private void FreezeOver()
    {
        info.MoveScript().FreezePosition(false);
        ((NormalEnemyBlood)info.BloodScript()).EnemyDied(NormalEnemyDiedType.Freeze, 1);
    }
    protected override void SetFreezeState(bool isFreeze)
    {
        if (isFreeze)
        {
            info.BodyScript().SetBodyMaterial(freeze);
            if (freezeRenderer.Length > 0)
            {
                foreach (Renderer renderer in freezeRenderer)
                {
                    // Assigning sharedMaterial sets the asset directly, without creating a
                    // material instance for each renderer.
                    renderer.sharedMaterial = freezeRendererFreezeMaterial;
                }
            }
     
        }
        else
        {
            info.BodyScript().SetBodyMaterial(normal);
            if (freezeRenderer.Length > 0)
            {
                foreach (Renderer renderer in freezeRenderer)
                {
                    renderer.sharedMaterial = freezeRendererNormalMaterial;
                }
            }
        }
     
    }
    public override void Pause(bool pause)
    {
        // Pauses the freeze countdown along with the game.
        freezeOverInvoke.Pause(pause);
    }
    public override void Interrupt()
    {
        freezeOverInvoke.CancelInvoke();
    }

    public override void TornadoEffect(Transform centerTarget)
    {
        base.TornadoEffect(centerTarget);
        tornadoCenterTarget = centerTarget;

        ((NormalEnemyMove)info.MoveScript()).TornadoComing();
        // Hides the shadow and minimap icon while the enemy is carried.
        info.LocationScript().SetLocalDisplay(false);

        // Only the tornado's XZ position is taken; the height stays at the enemy's level.
        tornadoCenterPosition = Helper.ResetVector3Y(centerTarget.position, transform.position.y);

        tornadoInsetPercent = UnityEngine.Random.Range(50f, 100f) / 100f;

        // Example: an enemy at (4,0,3) and a centre at (0,0,0) gives 5. With an inset percent of
        // 0.6, the orbit radius shrinks to 3 over 3 seconds.
        enterTornadoDistance = Vector3.Distance(Helper.ResetVector3Y(tornadoCenterPosition, transform.position.y), transform.position);
        // Overrides the default height with a random rise of 2 to 5 units.
        tornadoFlyHeight = UnityEngine.Random.Range(2f, 5f);
        StartCoroutine("ITornadoEffect");
    }

    IEnumerator ITornadoEffect()
    {
        float currentHeight = transform.position.y;
        // Raises the orbit height from the starting level to that level plus tornadoFlyHeight over
        // tornadoFlyHeightNeedTime seconds.
        tornadoFlyFloatLerp = new DoEnumerator(this, Helper.FloatLerp(
          tornadoCenterPosition.y,
           tornadoCenterPosition.y + tornadoFlyHeight,
          tornadoFlyHeightNeedTime,
          delegate (float current, float progress) {
              currentHeight = current;
          }
      ));

        float startDistanceValue = enterTornadoDistance;
        // Shrinks the orbit radius to the inset fraction over 3 seconds.
        tornadoInsetFloatLerp = new DoEnumerator(this, Helper.FloatLerp(
         startDistanceValue,
          startDistanceValue * tornadoInsetPercent,
         3,
         delegate (float current, float progress) {
             enterTornadoDistance = current;
         }
     ));

        Vector3 toPosition = transform.position;
        Vector3 centerPosition = tornadoCenterTarget.position;

        Vector3 enterTornadoDirection = transform.position - Helper.ResetVector3Y(tornadoCenterPosition, transform.position.y);


        // Tests which side of the world Z axis the enemy entered from.
        bool isLeft = Helper.GetVectorSide(new Vector2(0, 1), new Vector2(0, -1), new Vector2(enterTornadoDirection.x, enterTornadoDirection.z));
        float angle = Vector3.Angle(enterTornadoDirection, Vector3.right);

        // Vector3.Angle only returns 0 to 180. Mirroring one side to 360 minus the angle gives a
        // full-circle starting angle, so the orbit starts where the enemy is.
        if (!isLeft) angle = 360 - angle;

        Transform tran = transform;

        while (true)
        {
            if (!isPause)
            {
                // Follows the moving tornado on X and Z, while the height comes from the rising
                // lerp.
                centerPosition = tornadoCenterTarget.position;
                centerPosition.y = currentHeight;
                tornadoCenterPosition = centerPosition;
                toPosition = Helper.GetCircleFun(tornadoCenterPosition, enterTornadoDistance, 0, angle);

                // Moves 90 percent of the way to the orbit point each tick, which snaps it closely
                // but not exactly.
                tran.position = Vector3.Lerp(tran.position, toPosition, 0.9f);

                Debug.DrawLine(tornadoCenterPosition, toPosition, Color.red);

                angle += tornadoReelSpeed;
            }
            // The loop never exits by itself; TornadoDisapper stops it.
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }

    public override void TornadoDisapper()
    {
        // Only an enemy still in the Tornado state is released, so a second call does nothing.
        if (!info.ContainsState(NormalEnemyState.Tornado)) return;
        base.TornadoDisapper();
        // Spawns a trail that follows the enemy and is despawned after 2 seconds.
        Transform tailing = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Fly Tailing", transform.position, Quaternion.identity);
        tornadoTailingScript = tailing.GetComponent<Tailing_EnemyFly>();
        tornadoTailingScript.Init(transform, -1);

        info.RemoveState(NormalEnemyState.Tornado);

        tornadoTailingScript.Despawn(2);
        // Stops the height and radius lerps so they cannot fight the release lerp below.
        tornadoFlyFloatLerp.Stop();
        tornadoInsetFloatLerp.Stop();


        float startDistanceValue = enterTornadoDistance;

        // Grows the orbit radius to 50 in half a second, flinging the enemy outward. When this
        // lerp ends, the orbit coroutine is stopped.
        tornadoInsetFloatLerp = new DoEnumerator(this, Helper.FloatLerp(
         startDistanceValue,
         50,
         0.5f,
         delegate (float current, float progress) {
             enterTornadoDistance = current;
         }),
         delegate {
             StopCoroutine("ITornadoEffect");
         }
     );

        // Counts one combo point and returns the enemy to the pool after 3 seconds.
        info.DespawnSelf(1, 3);
    }
    public override void BlackHoleEffect()
    {
        base.BlackHoleEffect();
        Singleton<BlackHoleManager>.main.FlyToBlackHole(info);

        info.BodyScript().SetColliderEnable(true);
        info.BodyScript().GetRigidbody().isKinematic = false;
        // Hands the body to physics with an impulse of 10 toward the black hole. This uses the
        // cached tran from Init.
        info.BodyScript().GetRigidbody().AddForce(blackHoleFlyForce * (Singleton<BlackHoleManager>.main.BlackHolePosition() - tran.position).normalized, ForceMode.Impulse);
        tran.LookAt(Singleton<BlackHoleManager>.main.BlackHolePosition());
    }
    public override void BlackHoleInsetEffect()
    {
        base.BlackHoleInsetEffect();
        // Stops the flight momentum so the scripted spiral takes over.
        info.BodyScript().GetRigidbody().velocity = Vector3.zero;

        blackHoleInsetProgress = 0;

        StartCoroutine("IBlackHoleRotate");

        // First phase: the radius grows from 0 to the peak over half the inset time. Halving
        // progress maps this phase onto the first half of blackHoleInsetProgress.
        blackHoleFlyCenterDistanceFloatLerp = new DoEnumerator(this, Helper.FloatLerp(
              0,
              blackHoleInsetRotateMaxiRadius,
             blackHoleInsetNeedTime / 2,
             delegate (float current, float progress) {
                 blackHoleInsetRotateRadius = current;
                 blackHoleInsetProgress = progress / 2;
             }),
             delegate {
                 // Second phase: the radius shrinks back to 0, and progress is offset by 0.5 to
                 // cover the second half. When it ends, the enemy leaves the inset state, is
                 // reported to the manager, takes 10 damage as a BlackHole death, and the spin
                 // stops.
                 blackHoleFlyCenterDistanceFloatLerp = new DoEnumerator(this, Helper.FloatLerp(
                       blackHoleInsetRotateMaxiRadius,
                       0,
                      blackHoleInsetNeedTime / 2,
                      delegate (float current, float progress) {
                          blackHoleInsetRotateRadius = current;
                          blackHoleInsetProgress = progress / 2 + 0.5f;
                      }),
                      delegate {
                          info.RemoveState(NormalEnemyState.BlackHoleInset);
                          Singleton<BlackHoleManager>.main.DiedInBlackHole(info);
                          ((NormalEnemyBlood)info.BloodScript()).SetBlood(-10, NormalEnemyDiedType.BlackHole, 1);
                          StopCoroutine("IBlackHoleRotate");
                      }
                  );
             }
         );
    }

    IEnumerator IBlackHoleRotate()
    {
        // A random offset of up to 3 units on X and Y, plus 1 unit toward negative Z, spreads
        // enemies across the hole's face.
        Vector2 random = UnityEngine.Random.insideUnitCircle * 3;

        Vector3 blackHoleInsetTargetPosition = Singleton<BlackHoleManager>.main.BlackHolePosition();

        blackHoleInsetTargetPosition.x += random.x;
        blackHoleInsetTargetPosition.y += random.y;
        blackHoleInsetTargetPosition.z -= 1;


        Vector3 toPosition = tran.position;
        Vector3 startPosition = tran.position;
        Vector3 flyToBlackHoleDirection = (blackHoleInsetTargetPosition - startPosition).normalized;
        // A vector perpendicular to the flight axis, which is rotated around that axis each tick.
        Vector3 verticalVector = Helper.GetVerticalVector(flyToBlackHoleDirection, startPosition);

        while (true)
        {
            if (!isPause)
            {
                // The spiral centre slides from the start point to the target as inset progress
                // rises.
                Vector3 blackHoleInsetRotateCenter = Vector3.Lerp(startPosition, blackHoleInsetTargetPosition, blackHoleInsetProgress);
                verticalVector = Helper.GetVectorRotateAngle(verticalVector, blackHoleInsetRotateSpeed, flyToBlackHoleDirection);

                // The enemy sits at the current radius along the rotated vector. Radius growing
                // then shrinking to 0 while the centre advances gives a spiral that closes on the
                // target.
                toPosition = Helper.GetVectorPosition(blackHoleInsetRotateCenter, verticalVector, blackHoleInsetRotateRadius);


                tran.position = Vector3.Lerp(tran.position, toPosition, 0.9f);
            }
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }
    public override void BlackHoleDisapper()
    {
        base.BlackHoleDisapper();
        // Returns the body to kinematic and clears leftover velocity after the base handling.
        info.BodyScript().GetRigidbody().isKinematic = true;
        info.BodyScript().GetRigidbody().velocity = Vector3.zero;
    }
    public override void Dizziness()
    {
        base.Dizziness();
        // Hops up dizziFlyHeight over dizziFlyNeedTime, shaped by dizziCurve. The tween is kept so
        // it can be stopped.
        dizziTween = tran.DOMoveY(tran.position.y + dizziFlyHeight, dizziFlyNeedTime).SetEase(dizziCurve).OnComplete(DizziFlyOnGround);
    }

    public override void VirusExplosion()
    {
        // Subtracts the global virus cost from blood and records a Virus death.
        base.VirusExplosion();
        (info.BloodScript() as NormalEnemyBlood).SetBlood(-GameGrobal.virusCost, NormalEnemyDiedType.Virus, 1);
    }
}
