/*
 * Gives the big bear the same falling-ice-cube entrance as the bear, without ranged attacks; after
 * landing it relies on the base movement. The start invoke is built once in Awake, and the
 * renderer list is cleared on each Init, so a pooled big bear can be initialised again. The cube
 * is kept in a field so that FallOver and DiedAction can both return it, each checking IsSpawned
 * first. DiedAction does nothing until the cube has landed. On recovery, a bear that never started
 * acting starts moving, while one that had started resumes chasing.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class BigBearMove : NormalEnemyMove
{
    /// <summary>
    /// BigBearInformation reads this to ignore black-hole and dizziness effects while the cube is
    /// still falling.
    /// </summary>
    public bool fallDownOver;

    private float fallNeedTime = 3;
    private float fallHeight = 50;
    private float rotateNeedTime = 2;

    /// <summary>
    /// Held so the cube can be despawned from either FallOver or DiedAction.
    /// </summary>
    private Transform iceCube;

    private Tween iceCubeMoveTween;
    private Tween iceCubeRotateTween;

    private DoInvoke startActionInvoke;

    private List<Renderer> hideRenererList = new List<Renderer>();

    protected override void Awake()
    {
        base.Awake();
        // Built once here rather than in Init, so every Init reuses the same invoke.
        startActionInvoke = new DoInvoke(this, "StartAction", 0.3f);
    }

    public override void Init()
    {
        fallDownOver = false;

        // Cleared first so that reinitialising a pooled bear does not add the same renderers
        // twice.
        hideRenererList.Clear();
        hideRenererList.Add(info.BodyScript().bodyMesh);
        hideRenererList.AddRange(info.EffectScript().freezeRenderer);
        SetHideRendererEnable(false);

        SetMoveEnable(false);
        SetAgentEnable(false);
        info.BodyScript().SetColliderEnable(false);

        iceCube = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Bear Ice Cube", tra.position + Vector3.up * fallHeight, Quaternion.identity);
        iceCube.localScale = Vector3.one * 0.76f;
        // Unlike the bear, the despawn happens inside FallOver itself.
        iceCubeMoveTween = iceCube.DOMove(tra.position, fallNeedTime).SetEase(Ease.Linear).OnComplete(FallOver);
        iceCubeRotateTween = iceCube.DORotate(new Vector3(0, 359, 0), rotateNeedTime, RotateMode.WorldAxisAdd).SetEase(Ease.Linear).SetLoops(-1);

        Transform projectorTip = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Projector Tip", tra.position, Quaternion.identity);
        ProjectorTip projectorTipScirpt = projectorTip.GetComponent<ProjectorTip>();
        projectorTipScirpt.Init(3.3f);
        iceCubeMoveTween.OnUpdate(()=> {
            projectorTipScirpt.TweenUpdate(iceCubeMoveTween.ElapsedPercentage());
        });
        // Stops the projector tip whenever the move tween is killed; with DOTween's default
        // auto-kill, this also happens right after the tween completes.
        iceCubeMoveTween.OnKill(()=> {
            projectorTipScirpt.Interrupt();
        });

        iceCubeMoveTween.SetTimeScale(timeScale);
        iceCubeRotateTween.SetTimeScale(timeScale);
    }

    void FallOver()
    {
        fallDownOver = true;
        SetHideRendererEnable(true);
        Singleton<GameManager>.main.ShortShakePhoneAndCamera();
        iceCubeRotateTween.Kill();

        // The IsSpawned guard keeps FallOver and DiedAction from both despawning the same cube.
        if (Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).IsSpawned(iceCube))
        {
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(iceCube);
        }

        // Outside black-hole time the bear starts after the 0.3-second delay; during it, it goes
        // straight into the black-hole effect with its marker shown.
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
        SetMoveEnable(true);
        SetAgentEnable(true);
        SetAgentSpeed(GetOriginalSpeed());
        info.BodyScript().SetColliderEnable(true);
        info.LocationScript().SetLocalDisplay(true);
        PrepareMove();
    }

    void SetHideRendererEnable(bool enabled)
    {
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

    public override void SetTimeScale(float timeScale)
    {
        base.SetTimeScale(timeScale);
        iceCubeMoveTween.SetTimeScale(timeScale);
        iceCubeRotateTween.SetTimeScale(timeScale);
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

    void DiedAction()
    {
        // Before landing, disabling events leave the fall untouched, so the cube keeps falling and
        // FallOver still runs.
        if (fallDownOver)
        {
            iceCubeMoveTween.Kill();
            if (Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).IsSpawned(iceCube))
            {
                Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(iceCube);
            }
            iceCubeRotateTween.Kill();
            // Cancels a StartAction that is still waiting out its 0.3-second delay after landing.
            startActionInvoke.CancelInvoke();
        }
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
        if (!info.IsDied())
        {
            base.BlackHoleDisapperDropOnGround();
            // A bear that never started acting is enabled and started; one that had started simply
            // resumes chasing.
            if (!info.IsStartAction())
            {
                SetMoveEnable(true);
                SetAgentSpeed(GetOriginalSpeed());
                StartMove();
            }
            else
            {
                Chasing();
            }
        }
    }

    public override void Dizziness()
    {
        base.Dizziness();
        DiedAction();
    }

    public override void DizzinessOver()
    {
        if (!info.IsDied())
        {
            base.DizzinessOver();
            if (!info.IsStartAction())
            {
                SetMoveEnable(true);
                SetAgentSpeed(GetOriginalSpeed());
                StartMove();
            }
            else
            {
                Chasing();
            }
        }
    }
}
