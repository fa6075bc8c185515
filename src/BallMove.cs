/*
 * Rolls the snowball through its Rigidbody. The pad and slide controls call Push every frame while a
 * finger steers: a force along the ground in that direction, which also becomes the ball's face
 * direction. The ball rolls freely (moveDrag) while a finger is down and brakes (stopDrag) once it is
 * lifted; its speed along the ground is held to maxiSpeed. It stays on the ground: it never moves
 * upward. With the controls off it stops and takes no pushes. Dash sets its speed outright. The ball's
 * own time scale (GameManager's ball time events) scales its speed and its push force.
 */
using UnityEngine;

public class BallMove : MonoBehaviour, DoTimeEvent
{
    public float force = 30f;
    public float maxiSpeed = 12f;
    public float moveDrag = 0.5f;
    public float stopDrag = 2f;

    protected Rigidbody _rigidbody;
    protected Vector3 _faceDirection = Vector3.forward;
    protected bool _controlEnabled = true;
    protected bool _isPause;
    protected float _timeScale = 1f;
    private Vector3 _pauseVelocity;

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    void Start()
    {
        Singleton<GameManager>.main.AddBallTimeEvent<BallMove>(this);
    }

    void FixedUpdate()
    {
        Vector3 velocity = _rigidbody.velocity;
        if (velocity.y > 0f)
        {
            velocity.y = 0f;
        }
        Vector3 ground = new Vector3(velocity.x, 0f, velocity.z);
        float limit = maxiSpeed * _timeScale;
        if (SpeedLimited() && ground.magnitude > limit)
        {
            ground = ground.normalized * limit;
        }
        _rigidbody.velocity = new Vector3(ground.x, velocity.y, ground.z);
    }

    protected virtual bool SpeedLimited()
    {
        return true;
    }

    public Vector3 GetFaceDirection()
    {
        return _faceDirection;
    }

    public Rigidbody GetRigidbody()
    {
        return _rigidbody;
    }

    public float GetForce()
    {
        return force * _timeScale;
    }

    public virtual void Push(Vector3 direction, float force)
    {
        if (!_controlEnabled || _isPause)
        {
            return;
        }
        direction.y = 0f;
        if (direction.sqrMagnitude < 0.000001f)
        {
            return;
        }
        _faceDirection = direction.normalized;
        _rigidbody.AddForce(_faceDirection * force);
    }

    public void Dash(Vector3 direction, float force)
    {
        if (!_controlEnabled || _isPause)
        {
            return;
        }
        direction.y = 0f;
        if (direction.sqrMagnitude >= 0.000001f)
        {
            _faceDirection = direction.normalized;
        }
        Vector3 velocity = _faceDirection * force * _timeScale;
        velocity.y = Mathf.Min(_rigidbody.velocity.y, 0f);
        _rigidbody.velocity = velocity;
    }

    public void OnFingerStart()
    {
        _rigidbody.drag = moveDrag;
    }

    public void OnFingerUp()
    {
        _rigidbody.drag = stopDrag;
    }

    public void OnControlEnabled(bool enabled)
    {
        _controlEnabled = enabled;
        if (!enabled)
        {
            OnFingerUp();
            Stop();
        }
    }

    // Stops the ball where it is.
    public void Stop()
    {
        _rigidbody.velocity = new Vector3(0f, Mathf.Min(_rigidbody.velocity.y, 0f), 0f);
    }

    public void Pause(bool pause)
    {
        if (pause == _isPause)
        {
            return;
        }
        _isPause = pause;
        if (pause)
        {
            _pauseVelocity = _rigidbody.velocity;
            _rigidbody.isKinematic = true;
        }
        else
        {
            _rigidbody.isKinematic = false;
            _rigidbody.velocity = _pauseVelocity;
        }
    }

    public void Interrupt()
    {
        Stop();
    }

    public void SetTimeScale(float timeScale)
    {
        if (_timeScale > 0f)
        {
            _rigidbody.velocity = _rigidbody.velocity * (timeScale / _timeScale);
        }
        _timeScale = timeScale;
    }
}
