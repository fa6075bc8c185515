/*
 * Follows one touch that Helper.GetFingerID picks for rectTransform and rendererCamera, and turns
 * it into start, begin-move, move and up hooks for subclasses. While fingerID is -1, each Update
 * asks for a finger and passes the GetFingerID(int) overload as a callback that records the start
 * point and calls FingerStart. Once a finger is held, movement counts only after its vertical
 * offset from the start exceeds fingerMoveSensitivity. FingerUp on end or cancel puts fingerID
 * back to -1 so the search resumes.
 */
using UnityEngine;
/// <summary>
/// ugui移动检测
/// </summary>
public class FB_UIFinger : MonoBehaviour
{
    public Camera rendererCamera;
    protected int fingerID = -1;//当前手指index,如果要改变被控制的用户需要初始换之为-1
    public RectTransform rectTransform;
    /// <summary>
    /// 超过灵敏度，进入被控制状态
    /// </summary>
    public int fingerMoveSensitivity;
    protected Vector2 fingerStartPoint;
    protected Vector2 fingerLastFramePoint;
    protected Vector2 fingerCurrentPoint;
    protected Touch currentTouch;
    bool _isBeginMove;
    bool _isMove;
    // Use this for initialization
    void Awake()
    {
        if (rectTransform == null)
            rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        if (fingerID.Equals(-1))
        {
            fingerID = GetFingerID();
            // Tracking of a newly found finger begins on the next frame.
            return;
        }
        currentTouch = Helper.CurrentTouch(fingerID);
        fingerCurrentPoint = currentTouch.position;

        //手指移动，射线选中判断
        if (currentTouch.phase.Equals(TouchPhase.Moved))
        {
            if (!_isMove)
            {
                // Only the vertical offset is tested: sensitivity 20, start y 100 and current y
                // 125 give 25 > 20.
                if (GetAbsoluteValue(fingerCurrentPoint.y - fingerStartPoint.y) > fingerMoveSensitivity)
                {
                    _isMove = true;
                    FingerMove();
                }
            }
            else
                FingerMove();
        }
        else if (currentTouch.phase.Equals(TouchPhase.Canceled) || currentTouch.phase.Equals(TouchPhase.Ended))
        {
            FingerUp();
        }

        // Stored after the hooks run, so a subclass can take fingerCurrentPoint minus
        // fingerLastFramePoint as this frame's motion.
        fingerLastFramePoint = fingerCurrentPoint;

    }

    protected delegate void GetFingerIDCall(int id);
    void GetFingerID(int ID)
    {
        currentTouch = Helper.CurrentTouch(ID);
        fingerStartPoint = currentTouch.position;
        fingerCurrentPoint = fingerStartPoint;
        fingerLastFramePoint = fingerStartPoint;
        FingerStart();
    }

    public virtual void FingerStart() { }
    public virtual void FingerBeginMove() { }
    /// <summary>
    /// Overrides should call base so FingerBeginMove still runs once per gesture.
    /// </summary>
    public virtual void FingerMove()
    {
        if (!_isBeginMove)
        {
            FingerBeginMove();
            _isBeginMove = true;
        }
    }
    /// <summary>
    /// 手指抬起,
    /// </summary>
    public virtual void FingerUp()
    {
        // Overrides must call base; this reset is what lets Update look for a new finger.
        _isMove = false;
        _isBeginMove = false;
        fingerID = -1;
    }
    /// <summary>
    /// 如果被控制，返回可控制的手指ID,否则返回-1
    /// </summary>
    /// <returns></returns>
    int GetFingerID()
    {
        return Helper.GetFingerID(rectTransform, rendererCamera, GetFingerID);
    }

    float GetAbsoluteValue(float value)
    {
        return value > 0 ? value : -value;
    }
}
