/*
 * Wraps the enemy's Animator so its speed is always the chosen play speed multiplied by the time
 * scale. Every parameter change, time-scale change and unpause reapplies that product, while
 * pausing drops the speed to almost zero.
 */
using UnityEngine;

public abstract class EnemyAnimation : Enemy
{
    protected Animator animator;

    protected EnemyInformation info;

    private bool walkState = false;

    private float originalSpeed = 1.0f;

    private float playSpeed = 1.0f;


    protected virtual void Awake()
    {
        info = GetComponent<EnemyInformation>();
        animator = GetComponent<Animator>();
    }


    public Animator GetAnimator()
    {
        return animator;
    }

    public float GetOriginalSpeed()
    {
        return originalSpeed;
    }


    // 初始化
    public override void Init()
    {
        base.Init();
        SetAnimatorSpeed(1.0f);
        // Read after SetAnimatorSpeed(1.0f), so this equals the current timeScale.
        originalSpeed = animator.speed;
    }

    // 設置踏步狀態
    public void SetWalkEnabled(bool enabled)
    {
        // Repeated calls with the same value are ignored, so the Walk parameter is not reset.
        if (walkState.Equals(enabled)) return;
        walkState = enabled;
        SetBoolAnimation("Walk", enabled);
    }


    public void SetAnimatorSpeed(float speed)
    {
        playSpeed = speed;
        // For example, playSpeed 0.5 at timeScale 2 gives an animator speed of 1.0.
        animator.speed = speed * this.timeScale;
    }


    #region 動畫狀態轉換

    // 設置當前狀態
    public void SetBoolAnimation(string animationName, bool enabled)
    {
        animator.SetBool(animationName, enabled);
        // Reapplies the product after each parameter change.
        animator.speed = playSpeed * this.timeScale;
    }

    // 設置狀態
    public void SetTriggerAnimation(string animationName)
    {
        animator.SetTrigger(animationName);
        animator.speed = playSpeed * this.timeScale;
    }

    #endregion

    #region 動畫設置


    // 設置動畫啟用狀態
    public void SetEnabled(bool enabled)
    {
        animator.enabled = enabled;
    }

    #endregion

    public override void SetTimeScale(float timeScale)
    {
        base.SetTimeScale(timeScale);
        animator.speed = timeScale * this.playSpeed;
    }


    public override void Pause(bool pause)
    {
        base.Pause(pause);
        // Pausing uses 1e-15 instead of 0, so the animator is practically frozen. Unpausing
        // restores playSpeed × timeScale.
        animator.speed = pause == true ? Mathf.Pow(0.1f, 15) : timeScale * this.playSpeed;
    }

    public override void Interrupt()
    {
        // Disables the Animator entirely; SetEnabled(true) is needed to run it again.
        animator.enabled = false;
    }
}
