/*
 * Floating on-screen joystick that steers the ball. A touch shows the pad panel at the finger.
 * Dragging moves the knob padFG, which stays within maxDistance screen pixels of the base padBG.
 * Update pushes the ball every frame along the knob's offset. Releasing or disabling the pad hides
 * the panel, recentres the knob, frees the finger in padActive and tells the ball the finger is
 * up.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SnowBallPadControl : MonoBehaviour
{
    public Canvas canvas;
    public RectTransform padBG;
    public RectTransform padFG;
    public Transform padPanel;
    public RectTransform padAllMapRect;
    public Camera uirendererCamera;
    public Vector3 _pushDirection;
    public SnowBallPadActive padActive;

    /// <summary>
    /// Canvas plane distance, used as the depth when converting screen points, so the pad lies on
    /// the canvas plane.
    /// </summary>
    private float _zValue;
    private float maxDistance = 100;
    public bool _controlEnable = true;

    public bool padUsing
    {
        get
        {
            return padPanel.gameObject.activeSelf;
        }
    }

    private void Start()
    {
        _zValue = canvas.planeDistance;
    }

    public void ControlActive(bool enabled)
    {
        _controlEnable = enabled;
        padAllMapRect.gameObject.SetActive(enabled);
        // Disabling the component also stops Update, so no further pushes are sent.
        this.enabled = enabled;
        if (!enabled)
        {
            TouchCancel();
        }
    }

    public void TouchStart(PointerEventData eventData)
    {
        if (!_controlEnable)
            return;

        ResetPad();
        padPanel.gameObject.SetActive(true);
        padPanel.position = uirendererCamera.ScreenToWorldPosition(eventData.position, _zValue);
    }

    public void TouchUp(PointerEventData eventData)
    {
        TouchCancel();
    }

    private void TouchCancel()
    {
        ResetPad();
        padActive.ResetFingerID();
        padPanel.gameObject.SetActive(false);

        // Checked so that cancelling still works when there is no ball.
        if (Singleton<GameManager>.main.ballInformation)
        {
            Singleton<GameManager>.main.ballInformation.ballMove.OnFingerUp();
        }
    }

    public void TouchDrag(PointerEventData eventData)
    {
        if (!_controlEnable)
            return;

        // Example: with the base at screen point (500, 300) and the finger at (700, 300), the two
        // are 200 apart, so the knob goes to (600, 300), on the 100-pixel circle in the finger's
        // direction.
        if (Vector2.Distance(eventData.position, Helper.WorldToScreenPoint(uirendererCamera, padBG.position)) >= maxDistance)
        {
            padFG.position = uirendererCamera.ScreenToWorldPosition((eventData.position - (Vector2)Helper.WorldToScreenPoint(uirendererCamera, padBG.position)).normalized * maxDistance + (Vector2)Helper.WorldToScreenPoint(uirendererCamera, padBG.position), _zValue);
        }
        else
        {
            padFG.position = uirendererCamera.ScreenToWorldPosition(eventData.position, _zValue);
        }
    }

    private void Update()
    {
        if (_controlEnable)
        {
            // The knob and base share a position when the pad is idle; ResetPad makes them equal.
            if (!padBG.position.Equals(padFG.position))
            {

                _pushDirection = (padFG.position - padBG.position).normalized;
                // The offset is normalized, so the push strength is GetForce() however far the
                // knob is dragged, and the offset's y becomes the world z of the push.
                Singleton<GameManager>.main.ballInformation.ballMove.Push(new Vector3(_pushDirection.x, 0f, _pushDirection.y), Singleton<GameManager>.main.ballInformation.ballMove.GetForce());
            }
        }
    }

    private void ResetPad()
    {
        padBG.localPosition = Vector3.zero;
        padFG.localPosition = Vector3.zero;
    }

    private Vector3 CircleCheck(Vector2 check, Vector2 original)
    {
        Vector2 returnV = original;

        if (Vector2.Distance(check, original) > maxDistance)
        {
            float angle = Vector2.Angle(Vector2.right, check - original);
            float x = Mathf.Cos(angle * Mathf.PI / 180) * maxDistance;
            float y = Mathf.Sin(angle * Mathf.PI / 180) * maxDistance;
            returnV.x = original.x + x;
            returnV.y = original.y + y * (check.y > original.y ? 1f : -1f);
        }
        else
        {
            returnV = check;
        }

        return new Vector3(returnV.x, returnV.y, _zValue);
    }
}
