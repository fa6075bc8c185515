/*
 * Steers the ball toward a tracked finger. SnowBallSildeActive calls GetFingerID with a new touch,
 * which records the finger and tells the ball a finger is down. On each Update while the control
 * is enabled, MobileControl2 raycasts through that touch and pushes the ball toward the hit point.
 * The force grows with the finger's screen distance from the ball, and the finger is released when
 * its touch ends or is cancelled.
 */
using UnityEngine;

public class SnowBallSildeControl : MonoBehaviour
{
    public Camera uicamera;
    public RectTransform sliderActive;

    private float _currentPushForce;
    private float _pushForce;
    private Vector3 _pushDirection;
    private Vector3 startDirection;
    private Vector3 _moveDirection;
    private Vector3 _sameYPosition;
    private Vector3 _direction;
    private Vector3 _selfPosition;
    private Vector2 fingerStartPosition;
    private Touch currentTouch;
    private Ray ray;
    private RaycastHit hit;
    private bool _isTouching;
    /// <summary>
    /// -1 means no finger is tracked; MobileControl2 does nothing until GetFingerID sets one.
    /// </summary>
    private int fingerID = -1;
    private bool _controlEnable = true;

    private void Update()
    {
        if (!_controlEnable)
        {
            return;
        }

        MobileControl2();
    }

    private void EditControl()
    {
        if (Input.anyKey)
        {
            _pushDirection = Vector3.zero;

            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                _pushDirection += -Singleton<GameCamera>.main.GetCamera().right;
            }

            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                _pushDirection += Singleton<GameCamera>.main.GetCamera().right;
            }

            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
            {
                Vector3 cameraDirection = Singleton<GameCamera>.main.GetCamera().forward;

                _pushDirection += new Vector3(cameraDirection.x, 0, cameraDirection.z);
            }

            if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
            {
                Vector3 cameraDirection = Singleton<GameCamera>.main.GetCamera().forward;

                _pushDirection += -new Vector3(cameraDirection.x, 0, cameraDirection.z);
            }

            if (!_isTouching)
            {
                _isTouching = true;
                Singleton<GameManager>.main.ballInformation.ballMove.OnFingerStart();
            }

            Singleton<GameManager>.main.ballInformation.ballMove.Push(_pushDirection.normalized, Singleton<GameManager>.main.ballInformation.ballMove.GetForce());

        }
        else if (_isTouching)
        {
            _isTouching = false;
            Singleton<GameManager>.main.ballInformation.ballMove.OnFingerUp();
        }
    }

    private void MobileControl2()
    {
        if (Input.touchCount < 1)
            return;

        if (fingerID == -1)
            return;

        // The tracked finger's touch is read again each frame, since Touch is a struct and a
        // stored copy does not update.
        currentTouch = Helper.CurrentTouch(fingerID);
        ray = Camera.main.ScreenPointToRay(currentTouch.position);

        // The ray reaches 1000 units and hits only colliders in layer mask 256; with no hit, no
        // push is sent this frame.
        if (Physics.Raycast(ray, out hit, 1000, 256))
        {
            _selfPosition = Singleton<GameManager>.main.ballInformation.GetPosition();
            // ResetVector3Y is given the ball's y, so the direction is measured at the ball's
            // height.
            _sameYPosition = hit.point.ResetVector3Y(_selfPosition.y);
            _direction = _sameYPosition - _selfPosition;

            UnityEngine.Debug.DrawLine(_selfPosition, _sameYPosition, Color.red);
            // Example: a finger 40 screen pixels from the ball pushes with 0.4 of GetForce(); at
            // 100 pixels or more it pushes with the full force.
            Singleton<GameManager>.main.ballInformation.ballMove.Push
                (
                _direction.normalized, Singleton<GameManager>.main.ballInformation.ballMove.GetForce() *
                    (Mathf.Clamp(Vector3.Distance(Helper.WorldToScreenPoint(Camera.main, _selfPosition), currentTouch.position), 0f, 100f) / 100f)
                );
        }

        // The end of the touch is checked after the push, so the touch's final frame still pushes
        // the ball before the finger is released.
        if (currentTouch.phase.Equals(TouchPhase.Canceled) || currentTouch.phase.Equals(TouchPhase.Ended))
        {
            fingerID = -1;
            Singleton<GameManager>.main.ballInformation.ballMove.OnFingerUp();
        }
    }

    public void GetFingerID(int id)
    {
        currentTouch = Helper.CurrentTouch(id);
        fingerID = id;
        fingerStartPosition = currentTouch.position;
        Singleton<GameManager>.main.ballInformation.ballMove.OnFingerStart();
    }

    public void ControlActive(bool enabled)
    {
        _controlEnable = enabled;
        sliderActive.gameObject.SetActive(enabled);
        this.enabled = enabled;
    }
}
