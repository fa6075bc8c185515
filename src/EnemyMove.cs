/*
 * Moves an enemy with a NavMeshAgent. It stores an unscaled move speed and always gives the agent
 * that speed times the time scale, or zero while paused. FreezeRotation and FreezePosition pin the
 * transform by starting coroutines that rewrite the captured rotation or position every
 * GameGrobal.deltaTime seconds while not paused. The coroutines run until the matching disable
 * call.
 */
using UnityEngine;
using System.Collections;

public abstract class EnemyMove : Enemy
{
    protected EnemyInformation info;

    // 作為傳遞導航的地點的代理
    protected NavMeshAgent _agent;

    // 是否可移動
    protected bool _moveEnable;

    // 敵人自身的rotation(用於修復transform的缺陷)
    private Quaternion _freezeRotation;

    // 敵人自身的position(用於修復transform的缺陷)
    private Vector3 _freezePosition;

    // 固定方向狀態
    public bool _isFreezeRotationState = false;

    // 固化位置狀態
    public bool _isFreezePositionState = false;

    // 自身的transform
    protected Transform tra;

    // 當前移動速度
    private float _moveSpeed;

    // 魔獸的初始速度為5f
    private float _originalMoveSpeed = 5f;

    protected virtual void Awake()
    {
        info = GetComponent<EnemyInformation>();
        // Every speed method dereferences the agent, so Awake must run before them.
        _agent = GetComponent<NavMeshAgent>();
        tra = transform;
    }

    public override void Init()
    {
        base.Init();
    }

    // 獲取代理
    public NavMeshAgent GetAgent()
    {
        return _agent;
    }

    // 寫死方向
    public void FreezeRotation(bool enabled)
    {
        if (enabled)
        {
            if (!_isFreezeRotationState)
            {
                // The rotation is captured once; enabling again while frozen keeps the first
                // capture.
                _freezeRotation = transform.rotation;
                // StartCoroutine runs up to the first yield at once, so _isFreezeRotationState is
                // already true when this call returns.
                StartCoroutine("IFreezeRotation");
            }
        }
        else
        {
            if (_isFreezeRotationState)
            {
                _isFreezeRotationState = false;
                // Stopped by name, which matches how it was started.
                StopCoroutine("IFreezeRotation");
            }
        }
    }

    private IEnumerator IFreezeRotation()
    {
        _isFreezeRotationState = true;
        while (true)
        {
            // While paused the transform is not rewritten, but the loop keeps running.
            if (isPause == false)
            {
                tra.rotation = _freezeRotation;
            }
            // WaitForSeconds uses scaled time, so Time.timeScale also stretches the interval.
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }

    // 寫死位置
    public void FreezePosition(bool enabled)
    {
        if (enabled)
        {
            if (!_isFreezePositionState)
            {
                // The position is captured once; enabling again while frozen keeps the first
                // capture.
                _freezePosition = transform.position;
                StartCoroutine("IFreezePosition");
            }
        }
        else
        {
            if (_isFreezePositionState)
            {
                // The flag is cleared here rather than in the coroutine, because StopCoroutine
                // ends the loop without running any more of it.
                _isFreezePositionState = false;
                StopCoroutine("IFreezePosition");
            }
        }
    }

    private IEnumerator IFreezePosition()
    {
        _isFreezePositionState = true;
        while (true)
        {
            if (isPause == false)
            {
                tra.position = _freezePosition;
            }
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }

    // 獲取移動狀態
    public bool MoveEnable()
    {
        return _moveEnable;
    }

    // 設置移動狀態
    public void SetMoveEnable(bool enabled)
    {
        _moveEnable = enabled;
    }

    // 設置代理啟用狀態
    public void SetAgentEnable(bool enabled)
    {
        _agent.enabled = enabled;
    }

    // 獲取初始速度
    public float GetOriginalSpeed()
    {
        // This value is only stored and returned here; the agent's speed comes from SetAgentSpeed.
        return _originalMoveSpeed;
    }

    // 設置初始速度
    public void SetOriginalSpeed(float speed)
    {
        _originalMoveSpeed = speed;
    }


    public override void SetTimeScale(float timeScale)
    {
        base.SetTimeScale(timeScale);
        // For example, _moveSpeed 5 at timeScale 0.5 gives an agent speed of 2.5.
        _agent.speed = _moveSpeed * timeScale;
        // Velocity is rescaled too, so the change takes effect right away instead of through
        // acceleration.
        _agent.velocity = _agent.desiredVelocity * timeScale;
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        // Pausing zeroes speed and velocity. Unpausing rebuilds them from _moveSpeed and
        // timeScale.
        _agent.speed = pause == true ? 0 : _moveSpeed * this.timeScale;
        _agent.velocity = pause == true ? Vector3.zero : _agent.desiredVelocity * this.timeScale;
    }

    public override void Interrupt()
    {
        // This also sets the stored speed to 0, so the enemy stays still after unpausing until
        // SetAgentSpeed is called again.
        SetAgentSpeed(0);
    }

    #region 速度的變化(速度用於調整遊戲難易度和冰凍減速 魔獸速度暫時固定為5)

    // 寫死速度
    public virtual void SetAgentSpeed(float speed)
    {
        // Stores the unscaled speed so later time-scale changes and unpauses can rescale it.
        _moveSpeed = speed;
        _agent.speed = speed * this.timeScale;
    }

    #endregion

    #region 黑洞技能

    public virtual void BlackHoleEffect()
    {

    }

    public virtual void BlackHoleDisapper()
    {

    }

    #endregion

    #region 暈眩狀態設置

    public virtual void Dizziness()
    {

    }

    public virtual void DizzinessOver()
    {

    }

    #endregion
}
