/*
 * Receives uGUI pointer and drag events and passes them to virtual Touch hooks, following only the
 * pointer that pressed first. fingerID claims that pointer on down and releases it on up, and
 * events from other pointers are dropped meanwhile. isDown marks a press in progress and isUseable
 * whether the pointer is inside, which decides whether a release counts as a click through
 * TouchOver. With buttonUseable false, new presses and most hooks are blocked, yet a press already
 * down can still be released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// ugui touch
/// </summary> 
public class FB_UITouch : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler, IPointerEnterHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    protected bool isDown;
    protected bool isUseable;
    public bool buttonUseable = true;
    int fingerID = -1;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!buttonUseable) return;
        // A second pointer is ignored while one is held.
        if (!fingerID.Equals(-1))
            return;
        fingerID = eventData.pointerId;
        isDown = true;
        isUseable = true;
        TouchStart(eventData);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isDown || !buttonUseable || !fingerID.Equals(eventData.pointerId))
            return;
        isUseable = false;
        TouchExit(eventData);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!isDown || !buttonUseable || !fingerID.Equals(eventData.pointerId))
            return;
        isUseable = true;
        TouchEnter(eventData);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // buttonUseable is not tested here, so a press can always end and free fingerID even if
        // the button was disabled meanwhile.
        if (!isDown || !fingerID.Equals(eventData.pointerId))
            return;
        TouchUp(eventData);
        // TouchUp runs on every release; TouchOver runs only when the event system allows a click,
        // the pointer is inside and the button is enabled.
        if (eventData.eligibleForClick && isUseable && buttonUseable)
            TouchOver(eventData);
        isDown = false;
        isUseable = false;
        fingerID = -1;
    }

    /// <summary>
    /// 因为要处理长按(TouchDragBegin开始包含tochstart效果)，所以不可和其他鼠标拖动事件一起处理
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Drag events are filtered by pointer only, not by isDown.
        if (!buttonUseable || !fingerID.Equals(eventData.pointerId))
            return;
        TouchDragBegin(eventData);

    }
    public void OnDrag(PointerEventData eventData)
    {

        if (!buttonUseable || !fingerID.Equals(eventData.pointerId))
            return;
        TouchDrag(eventData);

    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!buttonUseable || !fingerID.Equals(eventData.pointerId))
            return;
        TouchDragEnd(eventData);

    }

    #region 开放用于继承的接口 
    public virtual void TouchStart(PointerEventData eventData) { }

    public virtual void TouchExit(PointerEventData eventData) { }

    public virtual void TouchEnter(PointerEventData eventData) { }

    public virtual void TouchUp(PointerEventData eventData) { }

    public virtual void TouchOver(PointerEventData eventData) { }

    public virtual void TouchDragBegin(PointerEventData eventData) { }

    public virtual void TouchDrag(PointerEventData eventData) { }

    public virtual void TouchDragEnd(PointerEventData eventData) { }

    #endregion
}
