/*
 * Turns FB_UITouch's single-pointer hooks into a button that grows while pressed, eases back on
 * release or exit, fires onclick on a release inside it, and calls OnPress each physics step while
 * held inside. An optional FB_ButtonGroup is asked through GetActive whether this button may
 * respond on press and enter, and is told ActiveAllButton on exit and after a click by its last
 * active button. Only one scaling coroutine runs at a time; it restarts on each new target.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class FB_Button : FB_UITouch
{
    [Tooltip("要缩放的目标，空为自身")]
    public Transform setScaleTarget;
    [Tooltip("是否使用按钮缩放")]
    public bool useClickScale = true;
    [Tooltip("缩放增加")]
    public float scale = 0.2f;
    [Tooltip("缩放速度")]
    public float speed = 8;
    [Tooltip("所属于组")]
    public FB_ButtonGroup group;
    public UnityEvent onclick = new UnityEvent();

    Vector3 originalScale;
    Vector3 toScale;
    Vector3 targetScale;   //缩放目标

    bool getActive;//是否被点击选中
    bool hasGroup;

    // Use this for initialization
    protected virtual void Awake()
    {
        if (useClickScale)
        {
            if (!setScaleTarget)
                setScaleTarget = transform; 
            originalScale = setScaleTarget.localScale;
            // The pressed scale adds scale to every axis: an original of 1 with scale 0.2 gives
            // 1.2.
            toScale = originalScale + Vector3.one * scale;
        }
        // Checked only once here, so a group assigned later is neither registered nor consulted.
        hasGroup = group != null;

        if(hasGroup)
        {
            group.Add(this);
        }
           

    }

    private void FixedUpdate()
    {
        // Fires on every physics step, not once per press, while the pointer is down and still
        // inside.
        if (isDown && isUseable)
            OnPress();
    }

    public override void TouchStart(PointerEventData eventData)
    {
        base.TouchStart(eventData);
        //组不允许被点击时候显示
        if (hasGroup && !group.GetActive(this))
        {
            // Clearing isDown makes the base class ignore this pointer's later exit, enter and up
            // events, so no scaling or click follows.
            isDown = false;
            isUseable = false;
            getActive = false;
            return;
        }
        else
            getActive = true;

        if (useClickScale)
            SetScale(toScale);

        OnButtonDown();
    }
    public override void TouchEnter(PointerEventData eventData)
    {
        base.TouchEnter(eventData);
        // The scale reacts on every re-entry, while the enter hook still respects the group.
        if (useClickScale)
            SetScale(toScale);


        //组不为空时只允许一个按钮被响应，
        if (hasGroup)
        {
            if (group.GetActive(this))
            {
                OnButtonEnter();
            }
        }
        else
        {
            OnButtonEnter();
        }
    }
    public override void TouchExit(PointerEventData eventData)
    {
        base.TouchExit(eventData);
        if (useClickScale)
            SetScale(originalScale);

        //组不为空时只允许一个按钮被响应，
        if (hasGroup)
        {
            group.ActiveAllButton();
        }
        OnButtonExit();
    }
    public override void TouchOver(PointerEventData eventData)
    {
        base.TouchOver(eventData);
        //组不为空时只允许一个按钮被响应，例如选项按钮
        if (hasGroup && group.GetLastActiveBtn() != null && group.GetLastActiveBtn().Equals(this))
        {
            group.ActiveAllButton();
        }
        // getActive is set only in TouchStart, so a press the group refused never clicks.
        if (getActive)
            OnClick();
    }
    public override void TouchUp(PointerEventData eventData)
    {
        base.TouchUp(eventData);
        if (useClickScale)
            SetScale(originalScale);
        OnButtonUp();
    }
    void SetScale(Vector3 toScale)
    {
        targetScale = toScale;
        // Stopping and starting by name keeps a single LerpScale running; each new target starts
        // from the current scale.
        StopCoroutine("LerpScale");
        StartCoroutine("LerpScale");
    }
    System.Collections.IEnumerator LerpScale()
    {
        Vector3 currentScale = setScaleTarget.localScale;
        float startTime = Time.realtimeSinceStartup;
        while (!setScaleTarget.localScale.x.Equals(targetScale.x) || !setScaleTarget.localScale.y.Equals(targetScale.y))
        { 
            // t is real seconds times speed, so at speed 8 the target is reached after 0.125 s
            // whatever Time.timeScale is; Lerp clamps t at 1, landing exactly on target and ending
            // the loop. Only x and y are compared.
            setScaleTarget.localScale = Vector3.Lerp(currentScale, targetScale, (Time.realtimeSinceStartup - startTime) * speed);
            yield return new WaitForEndOfFrame();
        }
    }

    #region 开放用于继承的接口
    public virtual void OnButtonDown()
    {
    }
    public virtual void OnButtonEnter()
    {
    }
    public virtual void OnButtonExit()
    {
    }
    public virtual void OnButtonUp()
    {
    }
    /// <summary>
    /// 一直按压执行
    /// </summary> 
    public virtual void OnPress()
    {
    }
    /// <summary>
    /// The only hook with a body, so overrides must call base to keep onclick firing.
    /// </summary>
    public virtual void OnClick()
    {
        onclick.Invoke();
    }
    #endregion

}
