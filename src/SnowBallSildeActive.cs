/*
 * On touch start, passes the pointer id to the slide control, which then steers the ball with that
 * finger.
 */
using UnityEngine.EventSystems;

public class SnowBallSildeActive : FB_UITouch
{
    public override void TouchStart(PointerEventData eventData)
    {
        base.TouchStart(eventData);
        Singleton<GameSetting>.main.sildeControlScript.GetFingerID(eventData.pointerId);
    }
}
