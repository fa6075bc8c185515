/*
 * Grows a ball-skill object from zero scale to a set size while its collider is on. Each enable
 * reruns Init, kills any unfinished scale tween and sets the scale to zero. SizeUp enables the
 * collider and restarts the delayed StartSizeUp, which tweens the scale to sizeUp over sizeUpTime.
 * On completion the tween calls ScaleUpOver, which turns the collider off.
 */
using DG.Tweening;
using UnityEngine;

public class BallSkillSizeChangeBall : BallSkill
{
    public GamePoolManager.PoolType poolType;
    public float waitTimeSizeUp;
    public float sizeUp;
    public float sizeUpTime;
    protected Tween scaleTween;
    protected Collider _selfCollider;
    private DoInvoke sizeUpInvoke;

    protected override void Awake()
    {
        base.Awake();
        _selfCollider = GetComponent<Collider>();
        // waitTimeSizeUp is read only here, so changing the field after Awake does not change the
        // delay.
        sizeUpInvoke = new DoInvoke(this, "StartSizeUp", waitTimeSizeUp);
    }

    protected virtual void OnEnable()
    {
        base.Init();

        if ((scaleTween != null) && !scaleTween.IsComplete())
            scaleTween.Kill();

        transform.localScale = Vector3.zero;
    }

    public void SizeUp()
    {
        _selfCollider.enabled = true;
        transform.localScale = Vector3.zero;
        sizeUpInvoke.RestartInvoke();
    }

    private void StartSizeUp()
    {
        scaleTween = transform.DOScale(Vector3.one * sizeUp, sizeUpTime);
        scaleTween.OnComplete(() => ScaleUpOver());
    }

    public virtual void OnTriggerEnter(Collider collider)
    { }

    /// <summary>
    /// An override must call this base method, or the collider stays on after growth.
    /// </summary>
    public virtual void ScaleUpOver()
    {
        _selfCollider.enabled = false;
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        sizeUpInvoke.Pause(pause);

        if ((scaleTween != null) && !scaleTween.IsComplete())
        {
            if (pause)
                scaleTween.Pause();
            else
                scaleTween.Play();
        }

        // Triggers are ignored while paused.
        _selfCollider.enabled = !pause;
    }

    public override void Interrupt()
    {
        base.Interrupt();
        sizeUpInvoke.CancelInvoke(false);

        if ((scaleTween != null) && !scaleTween.IsComplete())
            scaleTween.Kill();

        _selfCollider.enabled = false;
    }
}
