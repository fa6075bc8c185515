/*
 * Wraps another IEnumerator so a coroutine can be started, stopped and queried, with optional
 * callbacks. Each constructor that takes arguments starts it at once on the given MonoBehaviour.
 * Unity then drives the wrapper, and its MoveNext forwards to the inner enumerator. The state
 * moves from READY to RUN on Start, then to DIED either when the inner enumerator ends, after
 * finishAction, or on Stop, after stopAction.
 */
using UnityEngine;
using System.Collections;

//拓展PC，类似IEnumerator 的功能，单独执行外部方法

//doEnumerator.Start();    启动  
//doEnumerator.Stop();  结束

[System.Serializable]
public class DoEnumerator : IEnumerator
{
    public MonoBehaviour script;

    private IEnumerator ienumerator;

    public enum DoEnumeratorState
    {
        READY = 0,
        RUN = 1,
        DIED = 2
    }
    public DoEnumeratorState state;

    private bool hasNext;

    private System.Action stopAction;

    private System.Action finishAction;

    /// <summary>
    /// Leaves the state at READY, the enum's zero value, with no script and no inner enumerator
    /// set.
    /// </summary>
    public DoEnumerator()
    {
    }

    /// <summary>
    /// 构造方法
    /// </summary>
    /// <param name="script">启动DoEnumerator的MonoBehaviour</param>
    /// <param name="ienumerator">需要一级生命周期控制的IEnumerator</param>
    public DoEnumerator(MonoBehaviour script, IEnumerator ienumerator)
    {
        this.state = DoEnumeratorState.READY;
        this.script = script;
        this.ienumerator = ienumerator;
        this.stopAction = null;
        this.finishAction = null;
        Start();
    }
    public DoEnumerator(MonoBehaviour script, IEnumerator ienumerator, System.Action finishAction)
    {
        this.state = DoEnumeratorState.READY;
        this.script = script;
        this.ienumerator = ienumerator;
        this.stopAction = null;
        this.finishAction = finishAction;
        Start();
    }

    /// <summary>
    /// 构造方法
    /// </summary>
    /// <param name="script">启动DoEnumerator的MonoBehaviour</param>
    /// <param name="ienumerator">需要一级生命周期控制的IEnumerator</param>
    /// <param name="stopAction">控制DoEnumerator的生命周期结束前回调方法 </param>
    public DoEnumerator(MonoBehaviour script, IEnumerator ienumerator, System.Action stopAction, System.Action finishAction)
    {
        this.state = DoEnumeratorState.READY;
        this.script = script;
        this.ienumerator = ienumerator;
        this.stopAction = stopAction;
        this.finishAction = finishAction;
        Start();
    }

    /// <summary>
    /// IEnumerator(DoEnumerator).Start
    /// </summary>
    public void Start()
    {
        // Starting works only once; after RUN or DIED, Start does nothing, so a wrapper cannot be
        // restarted.
        if (state.Equals(DoEnumeratorState.READY))
        {
            this.state = DoEnumeratorState.RUN;
            this.script.StartCoroutine(this);
        }
    }

    /// <summary>
    /// IEnumerator(DoEnumerator).Stop
    /// </summary>
    public void Stop()
    {
        // Stopping a wrapper that is READY or already finished does nothing.
        if (!state.Equals(DoEnumeratorState.RUN))
            return;
        if (stopAction != null)
        {
            // stopAction runs while the state is still RUN, before the coroutine is halted.
            stopAction();
        }
        state = DoEnumeratorState.DIED;
        this.script.StopCoroutine(this);
    }

    public object Current
    {
        get
        {
            // Forwards the inner enumerator's current value, so Unity sees the same yield
            // instructions as from the inner enumerator.
            return ienumerator.Current;
        }
    }

    /// <summary>
    /// IEnumerator(DoEnumerator).IsRunning
    /// 是否在执行
    /// </summary>
    /// <returns></returns>
    public bool IsRunning()
    {
        return state.Equals(DoEnumeratorState.RUN);
    }

    /// <summary>
    /// IEnumerator(DoEnumerator).MoveNext
    /// </summary>
    /// <returns></returns>
    public bool MoveNext()
    {
        // When the inner enumerator has no more items, finishAction runs before the state becomes
        // DIED, so IsRunning is still true inside that callback.
        hasNext = ienumerator.MoveNext();

        if (!hasNext)
        {
            Finish();
            state = DoEnumeratorState.DIED;
        }

        return hasNext;
    }

    public void Reset()
    {
        Debug.Log("Reset ");
        // Only the inner enumerator is reset; the state is left unchanged.
        ienumerator.Reset();
    }

    private void Finish()
    {
        if (finishAction != null)
        {
            finishAction();
        }
    }

}
