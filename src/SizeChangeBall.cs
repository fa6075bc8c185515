/*
 * Grows an object from zero scale to sizeUp after a delay, with its collider on only while it
 * grows. OnEnable kills any unfinished tween and hides the object at zero scale. SizeUp enables
 * the collider and restarts the delayed StartSizeUp, whose tween turns the collider off on
 * completion and then calls the ScaleUpOver hook. Pause, Interrupt and SetTimeScale answer the
 * game's time events once AddTimeEvent has registered the object.
 */
using DG.Tweening;
using UnityEngine;

public class SizeChangeBall : MonoBehaviour, DoTimeEvent
{
    public GamePoolManager.PoolType poolType;
    public float waitTimeSizeUp;
    public float sizeUp;
    public float sizeUpTime;
    protected Tween scaleTween;
    private Collider _selfCollider;
    private DoInvoke startSizeUpInvoke;

    private void Awake()
    {
        _selfCollider = GetComponent<Collider>();
        // The delay is taken from waitTimeSizeUp at Awake, so later changes to the field do not
        // affect it.
        startSizeUpInvoke = new DoInvoke(this, "StartSizeUp", waitTimeSizeUp);
    }

    public virtual void OnEnable()
    {
        if ((scaleTween != null) && !scaleTween.IsComplete())
            scaleTween.Kill();

        transform.localScale = Vector3.zero;
    }

    public void SizeUp()
    {
        _selfCollider.enabled = true;
        transform.localScale = Vector3.zero;
        startSizeUpInvoke.RestartInvoke();
    }

    private void StartSizeUp()
    {
        scaleTween = transform.DOScale(Vector3.one * sizeUp, sizeUpTime);
        scaleTween.OnComplete(() =>
        {
            // The collider is turned off here and not in ScaleUpOver, so overrides need not do it.
            _selfCollider.enabled = false;
            ScaleUpOver();
        });
    }

    public virtual void OnTriggerEnter(Collider collider)
    { }

    public virtual void ScaleUpOver()
    { }

    public void Pause(bool pause)
    {
        if (pause)
        {
            if ((scaleTween != null) && !scaleTween.IsComplete())
                scaleTween.Pause();
        }
        else
        {
            if ((scaleTween != null) && !scaleTween.IsComplete())
                scaleTween.Play();
        }

        startSizeUpInvoke.Pause(pause);
    }

    public void Interrupt()
    {
        startSizeUpInvoke.CancelInvoke(false);

        if ((scaleTween != null) && !scaleTween.IsComplete())
            scaleTween.Kill();
    }

    public void AddTimeEvent()
    {
        Singleton<GameManager>.main.timeEvent.Add(this);
    }

    public void RemoveTimeEvent()
    {
        Singleton<GameManager>.main.timeEvent.Remove(this);
    }

    public void SetTimeScale(float timeScale)
    {
        scaleTween.SetTimeScale(timeScale);
    }
}
