/*
 * Wraps MonoBehaviour.Invoke and InvokeRepeating so a named method call can be paused, resumed,
 * rescaled and restarted, and adds a small stack of time scales. DoInvoke keeps its own clock:
 * useTimeReal holds the scaled seconds already waited, and calculateTimeMark is the
 * realtimeSinceStartup at which that total was last brought up to date. Pausing adds the elapsed
 * time to useTimeReal and cancels the Unity invoke. Resuming or changing the scale reads
 * remainWaitTimeReal to learn how much of the current wait is left, then schedules a fresh invoke
 * for just that long. DoTimeEventQueue hands back the most recently pushed scale, or 1 when empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 可计时暂时的Invoke
/// Pause(true)可暂停
/// 单次执行暂停后在执行需等待时间为剩余时间
/// 重复执行暂停后再执行需等待时间为执行第N次的剩余时间
/// </summary>
[System.Serializable]
public class DoInvoke
{
    //执行函数需要的组件
    public MonoBehaviour script;
    //要执行的函数名
    public string methodName;
    //执行函数等待时间
    public float doInvokeTime;
    //重复时间
    public float repeatTime;

    //执行函数已等待时间
    public float useTimeReal;
    /// <summary>
    /// Realtime at which useTimeReal was last updated; it stays zero until scheduling starts or
    /// elapsed time is added.
    /// </summary>
    float calculateTimeMark;

    /// <summary>
    /// 是否被初始化
    /// </summary>
    public bool hasInit;
    /// <summary>
    /// 函数是否已经暂停
    /// </summary>
    public bool isPause;
    /// <summary>
    /// 函数是否被停止
    /// </summary>
    public bool isKill;
    /// <summary>
    /// 执行重复次数
    /// </summary>
    public int repeatCount;
    /// <summary>
    /// 计算时间缩放
    /// </summary>
    public float timeScale;
    /// <summary>
    /// 执行函数是否重复
    /// </summary>
    public bool isRepeat;

    /// <summary>
    /// Leaves hasInit false unless the serialized field says otherwise, so IsActive rejects calls
    /// on such an instance.
    /// </summary>
    public DoInvoke() { }
    public DoInvoke(MonoBehaviour script, string methodName) : this(script, methodName, 0, false) { }
    /// <summary>
    /// Single-shot form; without startInvoke nothing is scheduled until RestartInvoke, and with it
    /// the call fires after doInvokeTime / timeScale real seconds.
    /// </summary>
    public DoInvoke(MonoBehaviour script, string methodName, float doInvokeTime, bool startInvoke =false, float timeScale = 1)
    { 
        this.script = script;
        this.methodName = methodName;
        this.doInvokeTime = doInvokeTime;
        isRepeat = false;
        ResetInvoke(timeScale);

        if (startInvoke)
        { 
            // The mark is set before scheduling so later elapsed-time readings count from this
            // moment.
            calculateTimeMark = Time.realtimeSinceStartup;
            Invoke(doInvokeTime);
        } 
    }
    /// <summary>
    /// Repeating form: the first call comes after doInvokeTime and later calls every repeatTime,
    /// both divided by timeScale when handed to Unity.
    /// </summary>
    public DoInvoke(MonoBehaviour script, string methodName, float doInvokeTime, float repeatTime, bool startInvoke = false, float timeScale = 1)
    {
        this.script = script;
        this.methodName = methodName;
        this.doInvokeTime = doInvokeTime;
        this.repeatTime = repeatTime;
        isRepeat = true;
        ResetInvoke(timeScale);

        if (startInvoke)
        {
            calculateTimeMark = Time.realtimeSinceStartup;
            Invoke(doInvokeTime); 
        } 
    }
    /// <summary>
    /// 剩余执行时间
    /// </summary>
    float remainWaitTimeReal
    {
        get
        {

            // Reading this property has side effects: it adds the scaled time since
            // calculateTimeMark to useTimeReal (nothing while paused, which is how a paused span
            // is skipped) and moves the mark to now, so read it once per decision.
            float remainTime = 0;
            //过去时间
            useTimeReal += isPause ? 0 : (Time.realtimeSinceStartup - calculateTimeMark) * timeScale;
            calculateTimeMark = Time.realtimeSinceStartup;

            //用于校准执行下次时间
            if (!isRepeat)
            {
                // Single-shot: doInvokeTime 5 with 3.2 used leaves 1.8.
                remainTime = doInvokeTime - useTimeReal;
            }    //重复函数
            else if (doInvokeTime.Equals(0))
            {
                // No initial delay: repeatTime 2 with 5 used gives repeatCount 2 and 3*2-5 = 1
                // left before the third call.
                repeatCount = Mathf.FloorToInt(useTimeReal / repeatTime);
                remainTime = (repeatCount + 1) * repeatTime - useTimeReal;
            }
            else if (useTimeReal < doInvokeTime)
            {
                repeatCount = 0;
                remainTime = doInvokeTime - useTimeReal;
            }
            else
            {
                // After the first call the phase counts from doInvokeTime: doInvokeTime 2,
                // repeatTime 3 and 6.5 used give repeatCount 1 and 2*3+2-6.5 = 1.5 left.
                repeatCount = Mathf.FloorToInt((useTimeReal - doInvokeTime) / repeatTime);
                remainTime = (repeatCount + 1) * repeatTime + doInvokeTime - useTimeReal;
            }


            return remainTime;

        }
    }
    /// <summary>
    /// 标记函数是否可用
    /// </summary>
    /// <returns></returns>
    public bool IsActive()
    {
        // Only ResetInvoke sets hasInit, and the kill check below blocks RestartInvoke too, so a
        // killed instance stays dead.
        if (!hasInit)
        {
            Debug.LogError("未初始化");
            return false;
        }
        if (isKill)
        { 
            Debug.LogError(script.name + " . " + methodName + " 已经死亡不能使用");
            return false;
        }
        return true;

    }
    /// <summary>
    /// Leaves calculateTimeMark alone; callers set it themselves before scheduling.
    /// </summary>
    void ResetInvoke(float timeScale)
    {
        this.useTimeReal = 0;
        this.isPause = false;
        this.isKill = false;
        this.hasInit = true;
        repeatCount = 0;
        this.timeScale = timeScale;
    }
    /// <summary>
    /// Scaled durations become real delays by dividing by timeScale: at scale 2 a 4-second wait
    /// becomes 2. On resume a repeating call uses the remaining time as its first delay and the
    /// full repeatTime as its period.
    /// </summary>
    void Invoke(float doInvokeTime)
    {
        if (!IsActive())
            return;
        if (!isRepeat)
            script.Invoke(methodName, doInvokeTime / timeScale);
        else
            script.InvokeRepeating(methodName, doInvokeTime / timeScale, repeatTime / timeScale);
    }
    /// <summary>
    /// 暂停或继续函数调用
    /// </summary>
    /// <param name="pause"></param>
    public void Pause(bool pause)
    {
        if (!IsActive())
            return;
        if (pause && !isPause)
        {
            if (!script.IsInvoking(methodName))
                return; 
            // Adds the elapsed time at the current scale before cancelling, so the resume knows
            // what is left.
            useTimeReal += (Time.realtimeSinceStartup - calculateTimeMark) * timeScale;
            calculateTimeMark = Time.realtimeSinceStartup;
            script.CancelInvoke(methodName);
            isPause = true;
        }
        else if (!pause && isPause)
        {
            // Called while isPause is still true, so the getter skips the paused span and restarts
            // the mark at now.
            Invoke(remainWaitTimeReal);
            isPause = false;
        }
    }
    /// <summary>
    /// 切换暂停模式
    /// </summary>
    public void TogglePause()
    {
        if (!IsActive())
            return;
        else
            Pause(!isPause);
    } 
    /// <summary>
    /// 取消函数调用
    /// </summary>
    public void CancelInvoke(bool kill = false)
    {
        if (!IsActive())
            return;
        // A paused instance has no Unity invoke but still counts as running here.
        if (!isPause && !script.IsInvoking(methodName))
            return; 
        // With kill false the instance can be restarted, and useTimeReal keeps its value until
        // RestartInvoke resets it.
        this.isKill = kill;
        this.isPause = false;
        script.CancelInvoke(methodName);
    }
   /// <summary>
    /// 重新开始函数调用
    /// </summary>
    public void RestartInvoke(float timeScale=1)
    { 
        if (!IsActive())
            return;
        script.CancelInvoke(methodName);
        calculateTimeMark = Time.realtimeSinceStartup;
        ResetInvoke(timeScale); 
        Invoke(doInvokeTime);
    }
    /// <summary>
    /// 杀死调用
    /// </summary>
    public void Kill()
    {
        // Skips IsActive, unlike the other public methods.
        isKill = true;
        script.CancelInvoke(methodName);
    }
  
    public void SetTimeScale(float timeScale)
    {
        if (!IsActive())
            return;
        if (isPause)
        {
            // While paused only the factor changes; the banked useTimeReal is converted at the new
            // scale on resume.
            this.timeScale = timeScale;
        }
        else if (!script.IsInvoking(methodName))
            Debug.LogError("非运行状态,设置缩放无效");
        else
        { 
            // Cancel, read what is left at the old scale, then switch: 3 scaled seconds left
            // become a 1.5-second real delay at scale 2.
            script.CancelInvoke(methodName);
            float remaintime = remainWaitTimeReal;
            this.timeScale = timeScale;
            Invoke(remaintime);
        } 
    }
} 
/// <summary>
/// 事件队列，可异步加入timeScale，每次外部可以调用Get函数获得最高优先级
/// </summary>
[System.Serializable]
public class DoTimeEventQueue
{
    /// <summary>
    /// Index 0 is the top: Push inserts there and Pop removes there, so the last pushed scale wins.
    /// </summary>
    public List<float> timeScaleQueue = new List<float>(); 
    public void Push(float timeScale)
    {
        timeScaleQueue.Insert(0, timeScale);
    }
    /// <summary>
    /// 弹出可能造成默认值被优化，应该总是缓存默认值
    /// </summary>
    public void Pop()
    {
        if (timeScaleQueue.Count > 0)
            timeScaleQueue.RemoveAt(0);
    } 
    /// <summary>
    /// 获得最高优先级时间缩放
    /// </summary>
    /// <returns></returns>
    public float Get()
    {
        // Push 0.5 then 2: Get returns 2, after one Pop 0.5, after another Pop the default 1.
        float timeScale = 1;
        if (timeScaleQueue.Count > 0)
        {
            timeScale = timeScaleQueue[0];
        }
        return timeScale; 
    }
}
