/*
 * Gives a UI element press feedback: touch start or enter grows the target by a fixed amount, and
 * exit or release shrinks it back. A touch-over event plays the button sound and fires onclick.
 * Each scale change goes through SetScale, which restarts a single LerpScale coroutine toward
 * targetScale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ButtonClickAndScale : FB_UITouch {
    [Tooltip("要缩放的目标，空为自身")]
    public Transform target;
    public Vector3 originalScale;
    public Vector3 toScale;
    public Vector3 targetScale;
    [Tooltip("缩放增加")]
    public float scale = 0.2f;
    [Tooltip("缩放速度")]
    public float speed = 8f;
    public UnityEvent onclick = new UnityEvent();
    public PlaySoundType buttonSound = PlaySoundType.Button_Normal;

    void Awake() {
        if (!target) {
            target = transform;
        }
        originalScale = target.localScale;
        float oldx = originalScale.x;
        float oldy = originalScale.y;
        // Grows each axis away from zero so mirrored scales stay mirrored: originalScale (-1, 1,
        // 1) with scale 0.2 gives (-1.2, 1.2, 1), and z is always set to 1.
        toScale = new Vector3(Mathf.Sign(oldx) * (Mathf.Abs(oldx) + scale), Mathf.Sign(oldy) * (Mathf.Abs(oldy) + scale), 1);
    }

    void OnEnable() {
        // Disabling stops coroutines, so this resets any scale a lerp left halfway.
        target.localScale = originalScale;
    }

    public override void TouchStart(PointerEventData eventData) {
        base.TouchStart(eventData);
        SetScale(toScale);
    }

    public override void TouchEnter(PointerEventData eventData) {
        base.TouchEnter(eventData);
        SetScale(toScale);
    }

    public override void TouchExit(PointerEventData eventData) {
        base.TouchExit(eventData);
        SetScale(originalScale);
    }

    public override void TouchOver(PointerEventData eventData) {
        base.TouchOver(eventData);
        Singleton<SoundManager>.main.PlaySound(buttonSound);
        onclick.Invoke();
    }

    public override void TouchUp(PointerEventData eventData) {
        base.TouchUp(eventData);
        SetScale(originalScale);
    }

    void SetScale(Vector3 toScale) {
        targetScale = toScale;
        // Stopping by name ends the coroutine that was started by name, so only one lerp runs, and
        // the new one starts from the current scale.
        StopCoroutine("LerpScale");
        StartCoroutine("LerpScale");
    }

    IEnumerator LerpScale() {
        Vector3 currentScale = target.localScale;
        float startTime = Time.realtimeSinceStartup;
        // Vector3.Lerp clamps its factor at 1. With speed 8, the scale lands exactly on
        // targetScale after 0.125 s of real time and the loop ends; z is not compared.
        while (!target.localScale.x.Equals(targetScale.x) || !target.localScale.y.Equals(targetScale.y)) {
            target.localScale = Vector3.Lerp(currentScale, targetScale, (Time.realtimeSinceStartup - startTime) * speed);
            yield return new WaitForEndOfFrame();
        }
    }
}
