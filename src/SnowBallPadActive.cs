/*
 * Touch area that starts the floating pad. It claims one finger, tells the ball a finger is down,
 * and forwards the start, drag and release of that finger to the pad control in GameSetting.
 */
using UnityEngine.EventSystems;

public class SnowBallPadActive : FB_UITouch
{
    public int fingerId;
    private bool hasStart;
    public override void TouchStart(PointerEventData eventData)
    {
        // The pad panel is shown only while another finger owns the pad, so a new touch at that
        // time is ignored.
        if (Singleton<GameSetting>.main.padControlScript.padUsing)
            return;

        base.TouchStart(eventData);
        hasStart = true;
        fingerId = eventData.pointerId;
        Singleton<GameManager>.main.ballInformation.ballMove.OnFingerStart();
        Singleton<GameSetting>.main.padControlScript.TouchStart(eventData);
    }

    public override void TouchUp(PointerEventData eventData)
    {
        base.TouchUp(eventData);

        if (eventData.pointerId.Equals(fingerId))
        {
            hasStart = false;
            Singleton<GameSetting>.main.padControlScript.TouchUp(eventData);
        }
    }

    public override void TouchDrag(PointerEventData eventData)
    {
        if (!hasStart)
            return;

        base.TouchDrag(eventData);

        if (eventData.pointerId.Equals(fingerId))
        {
            Singleton<GameSetting>.main.padControlScript.TouchDrag(eventData);
        }
    }

    public void ResetFingerID()
    {
        // -1 marks that no finger owns the pad; TouchCancel in the pad control calls this.
        fingerId = -1;
        hasStart = false;
    }
}
