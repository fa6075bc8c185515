// Stand-in for the Camera Shake plug-in (CameraShake): shakes cameras' transforms, then puts them back.
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    // The live CameraShake (the last one woken).
    public static CameraShake instance { get; private set; }

    private class Shake
    {
        public Transform target;
        public int numberOfShakes;
        public Vector3 shakeAmount;
        public Vector3 rotationAmount;
        public float distance;
        public float shakeDuration;
        public float decay;
        public bool multiplyByTimeScale;

        public int index = -1;
        public float time;
        public float amplitude = 1f;
        public Vector3 positionOffset;
        public Quaternion restRotation;
    }

    private List<Shake> shakes = new List<Shake>();

    void Awake()
    {
        instance = this;
    }

    // Shakes that are cut short put their cameras back too.
    void OnDisable()
    {
        foreach (Shake shake in shakes)
        {
            if (shake.target != null)
                PutBack(shake);
        }
        shakes.Clear();
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void DoShake(int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, float guiShakeModifier, bool multiplyByTimeScale)
    {
        DoShake(new Camera[] { Camera.main }, numberOfShakes, shakeAmount, rotationAmount, distance, speed, decay, guiShakeModifier, multiplyByTimeScale);
    }

    // Each camera makes numberOfShakes moves of shakeAmount * distance and turns of rotationAmount (degrees),
    // alternating in sign and scaled by decay after each one. A move lasts distance / speed seconds, and at
    // least one frame, in scaled time if multiplyByTimeScale else in unscaled time. Then the camera is put
    // back. Nothing is drawn, so guiShakeModifier (the GUI's share of the shake) has nothing to move.
    public void DoShake(Camera[] cameras, int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, float guiShakeModifier, bool multiplyByTimeScale)
    {
        foreach (Camera cam in cameras)
        {
            if (cam == null)
                continue;
            Transform target = cam.transform;
            // A camera that is still shaking is put back before its new shake starts.
            for (int i = shakes.Count - 1; i >= 0; i--)
            {
                if (shakes[i].target == target)
                {
                    PutBack(shakes[i]);
                    shakes.RemoveAt(i);
                }
            }
            Shake shake = new Shake();
            shake.target = target;
            shake.numberOfShakes = numberOfShakes;
            shake.shakeAmount = shakeAmount;
            shake.rotationAmount = rotationAmount;
            shake.distance = distance;
            shake.shakeDuration = speed > 0f ? distance / speed : 0f;
            shake.decay = decay;
            shake.multiplyByTimeScale = multiplyByTimeScale;
            shake.restRotation = target.localRotation;
            shakes.Add(shake);
        }
    }

    void Update()
    {
        for (int i = shakes.Count - 1; i >= 0; i--)
        {
            Shake shake = shakes[i];
            if (shake.target == null)
            {
                shakes.RemoveAt(i);
                continue;
            }
            if (shake.index >= 0)
            {
                shake.time += shake.multiplyByTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
                if (shake.time < shake.shakeDuration)
                    continue;
                shake.time = 0f;
                shake.amplitude *= -shake.decay;
            }
            shake.index++;
            if (shake.index >= shake.numberOfShakes)
            {
                PutBack(shake);
                shakes.RemoveAt(i);
                continue;
            }
            // The move is kept as an offset, so whatever else moves the camera meanwhile is kept.
            Vector3 offset = shake.shakeAmount * (shake.distance * shake.amplitude);
            shake.target.localPosition = shake.target.localPosition - shake.positionOffset + offset;
            shake.positionOffset = offset;
            shake.target.localRotation = shake.restRotation * Quaternion.Euler(shake.rotationAmount * shake.amplitude);
        }
    }

    private void PutBack(Shake shake)
    {
        shake.target.localPosition = shake.target.localPosition - shake.positionOffset;
        shake.target.localRotation = shake.restRotation;
        shake.positionOffset = Vector3.zero;
    }
}
