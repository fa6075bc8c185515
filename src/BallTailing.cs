/*
 * Attaches a trail effect to the ball in GameManager.ballInformation and keeps its particles and
 * trails in step with game time. Start registers the object as a time event and reparents it
 * according to tailingType. It then records each particle system's playback speed and each trail's
 * time, and turns particle emission off until SetTailingEmission is called. SetTimeScale scales
 * the recorded values by index, so the recorded lists must stay aligned with particleList and
 * trailList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallTailing : MonoBehaviour, DoTimeEvent
{
    public enum TailingType
    {
        Center,
        FollowPoint,
        Direction
    }

    public float value;
    public TailingType tailingType;
    /// <summary>
    /// Offset of the created follow point inside ballInformation; it is used only for FollowPoint.
    /// </summary>
    public Vector3 followPointLocalPosition;
    public bool speedControlTailingEnabled;

    private GameObject followPoint;
    private Transform tran;
    private List<ParticleSystem> particleList = new List<ParticleSystem>();
    private List<float> paticlePlaySpeed = new List<float>();
    private List<TrailRenderer> trailList = new List<TrailRenderer>();
    private List<float> trailPlayTime = new List<float>();
    private bool emission = true;

    private void Start()
    {
        Singleton<GameManager>.main.AddTimeEvent<BallTailing>(this);
        tran = transform;

        switch (tailingType)
        {
            case TailingType.Center:
                tran.SetParent(Singleton<FollowBall>.main.transform);
                break;
            case TailingType.FollowPoint:
                followPoint = new GameObject(tran.name + " FollowPoint");
                followPoint.transform.SetParent(Singleton<GameManager>.main.ballInformation.transform);
                followPoint.transform.localScale = Vector3.one;
                followPoint.transform.localPosition = followPointLocalPosition;
                tran.SetParent(followPoint.transform);
                break;
            case TailingType.Direction:
                // StartCoroutine runs TailingDirection up to its first yield at once, so the
                // parent is already set when the local position is reset below.
                StartCoroutine("TailingDirection");
                break;
        }

        // Places the effect at its new parent's origin; for FollowPoint, that origin sits at
        // followPointLocalPosition relative to the ball.
        tran.localScale = Vector3.one;
        tran.localPosition = Vector3.zero;
        particleList.AddRange(Helper.GetAllChildComponent<ParticleSystem>(tran));
        particleList.ForEach(delegate (ParticleSystem particle)
        {
            paticlePlaySpeed.Add(particle.playbackSpeed);
        });
        trailList.AddRange(Helper.GetAllChildComponent<TrailRenderer>(tran));
        trailList.ForEach(delegate (TrailRenderer trail)
        {
            trailPlayTime.Add(trail.time);
        });
        particleList.ForEach(delegate (ParticleSystem particle)
        {
            particle.enableEmission = false;
        });
    }

    public void SetTailingEmission(bool enabled)
    {
        // emission holds the last requested state, so a repeated call with the same value does
        // nothing.
        if (emission.Equals(enabled))
            return;

        emission = enabled;
        particleList.ForEach(delegate (ParticleSystem particle)
        {
            particle.enableEmission = enabled;
        });
    }

    private IEnumerator TailingDirection()
    {
        tran.SetParent(Singleton<FollowBall>.main.transform);
        // A half turn about the up axis, so the object's forward axis ends up pointing against the
        // velocity.
        Quaternion q = Quaternion.Euler(Vector3.up * 180);

        while (true)
        {
            yield return new WaitForEndOfFrame();

            // A zero velocity gives no direction to look along, so the last rotation is kept while
            // the ball stands still.
            if (!Singleton<GameManager>.main.ballInformation.ballMove.GetRigidbody().velocity.Equals(Vector3.zero))
                tran.rotation = Quaternion.LookRotation(Singleton<GameManager>.main.ballInformation.ballMove.GetRigidbody().velocity.normalized) * q;
        }
    }

    public void Pause(bool pause)
    {
        foreach (ParticleSystem particle in particleList)
        {
            if (pause)
                particle.Pause();
            else
                particle.Play();
        }
    }

    public void Interrupt()
    {
        foreach (ParticleSystem particle in particleList)
        {
            particle.Pause();
        }
    }

    public void SetTimeScale(float timeScale)
    {
        // Example: at timeScale 0.5, a recorded playback speed of 1.5 becomes 0.75 and a trail
        // time of 2 becomes 4 seconds.
        particleList.ForEach(delegate (int index, ParticleSystem value)
        {
            value.playbackSpeed = paticlePlaySpeed[index] * timeScale;
        });
        trailList.ForEach(delegate (int index, TrailRenderer value)
        {
            value.time = trailPlayTime[index] / timeScale;
        });
    }
}
