/*
 * Drives a boss's state visuals and movement effects. Freeze tints the materials, halves the
 * animator speed and sets a timed FreezeOver through freezeOverInvoke. FreezeOver restores
 * everything and costs health. It runs early when the boss falls down, launches a skill or dies.
 * Blink swaps in blink materials and fades them. A black hole throws the boss toward the hole,
 * spirals it in with a coroutine driven by two chained lerps, then tweens it to the ground and
 * applies damage. Dizziness hops it up with a curve-eased tween. Init creates freezeOverInvoke and
 * caches tran, so it must run before the other members use them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public abstract class BossEffect : EnemyEffect, IBoss
{
    public Material normal;
    public Material blink;
    public Material equipNormal;
    public Material equipBlink;
    public float alphaDefault;
    /// <summary>
    /// Impulse magnitude used to throw the boss toward the black hole in BlackHoleEffect.
    /// </summary>
    float blackHoleFlyForce = 5;
    /// <summary>
    /// Created in Init. Freeze restarts it, Pause pauses it, and Falldown, LaunchSkill, Died and
    /// Interrupt cancel it.
    /// </summary>
    private DoInvoke freezeOverInvoke;
    private Transform tran;

    /// <summary>
    /// Shared between the lerp callbacks and IBlackHoleRotate. Progress runs from 0 to 1 along the
    /// start-to-hole line. Over the first half of blackHoleInsetNeedTime (1 s) the radius grows
    /// from 0 to 8, and over the second half it shrinks back to 0.
    /// </summary>
    float blackHoleInsetProgress = 0;
    float blackHoleInsetRotateSpeed = 15;
    float blackHoleInsetRotateRadius = 0;
    float blackHoleInsetRotateMaxiRadius = 8;
    float blackHoleInsetNeedTime = 2;
    DoEnumerator blackHoleFlyCenterDistanceFloatLerp;
    Tween blackHoleInsetOverToGroundTween;

    /// <summary>
    /// Easing curve for the dizziness hop of 3 units over 0.8 s.
    /// </summary>
    public AnimationCurve dizziCurve;
    float dizziFlyHeight = 3f;
    float dizziFlyNeedTime = 0.8f;
    Tween dizziTween;

    public override void Freeze()
    {
        if (!freezeEnabled)
            return;
        // A dead boss, or one using a skill, cannot be frozen.
        if (info.ContainsState(BossState.Died) || info.ContainsState(BossState.Skill))
            return;
        info.AddState(BossState.Freeze);
        (info as BossInformation).SetFreezeSpeed();
        info.AnimationScript().SetAnimatorSpeed(0.5f);
        SetFreezeState(true);
        freezeOverInvoke.RestartInvoke(1);
    }

    public virtual void FreezeOver()
    {
        Singleton<SoundManager>.main.PlaySound("freezeOver",0.03f);
        info.RemoveState(BossState.Freeze);
        (info as BossInformation).SetDefaultSpeed();
        info.AnimationScript().SetAnimatorSpeed(1f);
        SetFreezeState(false);
        // The freeze cost is paid whenever the freeze ends, including an early end from fall-down,
        // a skill or death.
        info.BloodScript().SetBlood(-GameGrobal.freezeCost);
    }

    public virtual void Falldown()
    {
        if (info.ContainsState(BossState.Freeze))
        {
            FreezeOver();
            // FreezeOver has already run directly, so the pending timed call is cancelled.
            freezeOverInvoke.CancelInvoke(false);
        }
    }

    public virtual void FalldownOver()
    {

    }

    public virtual void LaunchSkill(System.Enum type)
    {
        if (info.ContainsState(BossState.Freeze))
        {
            FreezeOver();
            freezeOverInvoke.CancelInvoke(false);
        }
    }

    public virtual void ResumeMove()
    {

    }

    public virtual void SkillOver()
    {

    }

    public override void Died()
    {
        if (info.ContainsState(BossState.Freeze))
            FreezeOver();
        // Cancelled even when not frozen, and the animator speed is reset in case a freeze slowed
        // it.
        freezeOverInvoke.CancelInvoke(false);
        info.AnimationScript().SetAnimatorSpeed(1f);
    }

    public override void Init()
    {
        base.Init();
        tran = transform;
        // Restores the normal materials that BlinkEffect swaps out.
        info.BodyScript().bodyMesh.material = normal;
        for (int i = 0; i < freezeRenderer.Length; i++)
        {
            freezeRenderer[i].material = equipNormal;
        }
        SetFreezeState(false);
        // A new timer is built on each Init, using GameGrobal.freezeTime.
        freezeOverInvoke = new DoInvoke(this, "FreezeOver", GameGrobal.freezeTime);
    }

    protected override void SetFreezeState(bool isFreeze)
    {
        if (isFreeze)
        {
            // These fields are Material objects, so the new colour shows on every renderer that
            // uses the same material, not only this boss.
            normal.SetColor("_Color", new Color(30F / 255F, 139.2F / 255F, 204F / 255F, 255F / 255F));
            // The equipment material is only recoloured when there are freeze renderers.
            if (freezeRenderer.Length > 0)
            {
                equipNormal.SetColor("_Color", new Color(30F / 255F, 139.2F / 255F, 204F / 255F, 255F / 255F));
            }

        }
        else
        {
            normal.SetColor("_Color", Color.white);
            if (freezeRenderer.Length > 0)
            {
                equipNormal.SetColor("_Color", Color.white);
            }
        }
    }

    public void BlinkEffect()
    {
        info.BodyScript().bodyMesh.material = blink;
        for (int i = 0; i < freezeRenderer.Length; i++)
        {
            freezeRenderer[i].material = equipBlink;
        }
        // Started by name, so it can be stopped by the same string.
        StartCoroutine("IBlinkEffect");
    }

    IEnumerator IBlinkEffect()
    {
        float timer = 0;
        blink.SetFloat("__Color", 1);
        float alpha = 255;
        // Runs for 2.8 s of unpaused time.
        while (timer < 2.8f)
        {
            yield return new WaitForEndOfFrame();
            if (!isPause)
            {
                timer += Time.deltaTime;
                // Alpha falls by 2 per frame, not per second, so it reaches 0 after 128 frames
                // (255 / 2 rounded up), about 2.1 s at 60 fps, whatever the frame time.
                alpha -= 2f;
                if (alpha < 0)
                    alpha = 0;

                blink.SetFloat("__Color", alpha / 255);
                if (freezeRenderer.Length > 0)
                {
                    equipBlink.SetFloat("__Color", alpha / 255);
                }
            }
        }
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        freezeOverInvoke.Pause(pause);
    }

    public override void Interrupt()
    {
        base.Interrupt();

        freezeOverInvoke.CancelInvoke(false);
    }

    public override void BlackHoleEffect()
    {
        base.BlackHoleEffect();

        Singleton<BlackHoleManager>.main.FlyToBlackHole(info);
        info.BodyScript().SetColliderEnable(true);
        info.BodyScript().GetRigidbody().isKinematic = false;
        // Impulse along the flat-line direction from the boss to the hole, scaled to
        // blackHoleFlyForce. isKinematic is cleared first so the force takes effect.
        info.BodyScript().GetRigidbody().AddForce((Singleton<BlackHoleManager>.main.BlackHolePosition() - transform.position).normalized * blackHoleFlyForce, ForceMode.Impulse);
        // Rotation is unfrozen around the LookAt and frozen again, so the boss keeps facing the
        // hole while it flies.
        info.MoveScript().FreezeRotation(false);
        transform.LookAt(Singleton<BlackHoleManager>.main.BlackHolePosition());
        info.MoveScript().FreezeRotation(true);
    }

    public override void BlackHoleInsetEffect()
    {
        base.BlackHoleInsetEffect();
        // Stops the flight impulse from carrying into the orbit, which the coroutine drives by
        // setting position directly.
        info.BodyScript().GetRigidbody().velocity = Vector3.zero;
        blackHoleInsetProgress = 0;
        StartCoroutine("IBlackHoleRotate");
        // First lerp: progress p of the radius tween maps to p/2 of the path. On completion, a
        // second lerp maps p to p/2 + 0.5. For example, 0.5 through the second half puts the
        // centre 0.75 of the way to the hole.
        blackHoleFlyCenterDistanceFloatLerp = new DoEnumerator(this, Helper.FloatLerp(0, blackHoleInsetRotateMaxiRadius, blackHoleInsetNeedTime / 2,
            (current, progress) =>
            {
                blackHoleInsetRotateRadius = current;
                blackHoleInsetProgress = progress / 2;
            }), () =>
            {
                blackHoleFlyCenterDistanceFloatLerp = new DoEnumerator(this, Helper.FloatLerp(blackHoleInsetRotateMaxiRadius, 0, blackHoleInsetNeedTime / 2,
                (current, progress) =>
                {
                    blackHoleInsetRotateRadius = current;
                    blackHoleInsetProgress = progress / 2 + 0.5f;
                }),
                () =>
                {
                    // The normal-enemy inset state is removed here. The boss inset state is
                    // removed later, once the boss lands.
                    info.RemoveState(NormalEnemyState.BlackHoleInset);
                    Singleton<BlackHoleManager>.main.DiedInBlackHole(info);
                    StopCoroutine("IBlackHoleRotate");
                    BlackHoleInsetOver();
                });
            });
    }

    private void BlackHoleInsetOver()
    {
        info.MoveScript().FreezeRotation(false);
        // The landing point is a random spot 15 units from the hole in XZ, passed to
        // GetRaycastPoint downward to find the ground.
        Vector2 offset = Helper.RandomOnUnitCicle() * 15f;
        Vector3 landPosition = Singleton<BlackHoleManager>.main.BlackHolePosition();
        landPosition.x += offset.x;
        landPosition.z += offset.y;
        landPosition = Helper.GetRaycastPoint(landPosition, Vector3.down, 9);
        // A 2 s move, after which BlackHoleInsetOverOnGround applies the cost and hands control
        // back to the move script.
        blackHoleInsetOverToGroundTween = tran.DOMove(landPosition, 2);
        blackHoleInsetOverToGroundTween.OnComplete(BlackHoleInsetOverOnGround);
    }

    private void BlackHoleInsetOverOnGround()
    {
        info.RemoveState(BossState.BlackHoleInset);
        // Restores the kinematic body that BlackHoleEffect switched to physics.
        info.BodyScript().GetRigidbody().isKinematic = true;
        (info.BloodScript() as BossBlood).SetBlood(-GameGrobal.blackHoleCost);

        (info.MoveScript() as BossMove).BlackHoleInsetOverOnGround();
    }

    IEnumerator IBlackHoleRotate()
    {
        Vector2 random = UnityEngine.Random.insideUnitCircle * 3;
        Vector3 blackHoleInsetTargetPosition = Singleton<BlackHoleManager>.main.BlackHolePosition();
        Vector3 toPosition = tran.position;
        Vector3 startPosition = tran.position;

        Vector3 flyToBlackHoleDirection = (blackHoleInsetTargetPosition - startPosition).normalized;
        // A side vector perpendicular to the flight line. Rotating it about that line each tick
        // while the centre slides toward the hole traces a spiral.
        Vector3 verticalVector = Helper.GetVerticalVector(flyToBlackHoleDirection, startPosition);

        while (true)
        {
            if (!isPause)
            {
                Vector3 blackHoleInsetRotateCenter = Vector3.Lerp(startPosition, blackHoleInsetTargetPosition, blackHoleInsetProgress);
                verticalVector = Helper.GetVectorRotateAngle(verticalVector, blackHoleInsetRotateSpeed, flyToBlackHoleDirection);
                toPosition = Helper.GetVectorPosition(blackHoleInsetRotateCenter, verticalVector, blackHoleInsetRotateRadius);
                // Each tick moves 90% of the way to the orbit point, which smooths jumps when the
                // radius or centre changes.
                tran.position = Vector3.Lerp(tran.position, toPosition,0.9f);
            }
            // Ticks at a fixed GameGrobal.deltaTime interval rather than every frame. The
            // coroutine ends only through StopCoroutine at the end of the second lerp.
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }

    public override void BlackHoleDisapper()
    {
        base.BlackHoleDisapper();

        info.MoveScript().FreezeRotation(false);
        // Undoes the physics state of the black-hole flight when the hole disappears.
        info.BodyScript().GetRigidbody().isKinematic = true;
        info.BodyScript().GetRigidbody().velocity = Vector3.zero;
    }

    public override void Dizziness()
    {
        base.Dizziness();
        // Hops the boss up by dizziFlyHeight over dizziFlyNeedTime, shaped by dizziCurve, and
        // calls DizziFlyOnGround when the tween completes.
        dizziTween = tran.DOMoveY(tran.position.y + dizziFlyHeight, dizziFlyNeedTime);
        dizziTween.SetEase(dizziCurve);
        dizziTween.OnComplete(DizziFlyOnGround);
    }

    public override void DizzinessOver()
    {
        base.DizzinessOver();
    }

    public override void VirusExplosion()
    {
        base.VirusExplosion();
        (info.BloodScript() as BossBlood).SetBlood(-GameGrobal.virusCost);
    }
}
