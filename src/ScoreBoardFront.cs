/*
 * Flips one board face half a turn about X and swaps the visible text object at the midpoint. When
 * the flip ends, it runs the callback and despawns itself to the effect pool. Pause, Interrupt and
 * SetTimeScale act only on a tween that exists and has not completed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class ScoreBoardFront : MonoBehaviour {
    public Text frontFace;
    public Text frontBack;
    public GameObject frontFaceObj;
    public GameObject frontBackObj;

    public RectTransform frontTransform;

    Tween _turnTween;
    bool _isTurnCurrentString;

    UnityAction completeAction;

    float speed = 320;

    public void Init(string last, string current, UnityAction completeAction) {
        this.completeAction = completeAction;
        _isTurnCurrentString = false;
        frontFace.text = last;
        frontBack.text = current;
        frontFaceObj.SetActive(true);
        frontBackObj.SetActive(false);
        frontTransform.localEulerAngles = new Vector3(0, 0, 0);
        // The tween is speed-based at 320 degrees per second, so the 180-degree turn takes about
        // 0.56 s.
        _turnTween = frontTransform.DOLocalRotate(new Vector3(-180f, 0f, 0f), speed, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetSpeedBased();
        _turnTween.OnUpdate(() => {
            if (_isTurnCurrentString) return;
            // At the halfway point the face is edge-on, so swapping frontFace for frontBack there
            // hides the change. The flag limits this to one swap.
            if (_turnTween.ElapsedDirectionalPercentage() >= 0.5) {
                _isTurnCurrentString = true;
                frontFaceObj.SetActive(false);
                frontBackObj.SetActive(true);
            }
        });

        _turnTween.OnComplete(() => {
            // After a 0.1 s pause, Complete hides the back, runs the callback and despawns the
            // front 0.1 s later.
            Invoke("Complete", 0.1f);
        });
    }

    void Complete() {
        frontBackObj.SetActive(false);
        completeAction.Invoke();
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(transform, 0.1f); 
    }

    public void Pause(bool pause) {
        if (_turnTween != null && !_turnTween.IsComplete()) {
            if (pause)
            {
                _turnTween.Pause();
            }
            else {
                _turnTween.Play();
            }
        }
    }

    public void Interrupt() {
        if (_turnTween != null && !_turnTween.IsComplete()) {
            // Killing the tween without completing it skips OnComplete, so the callback and the
            // despawn do not run.
            _turnTween.Kill();
        }
    }

    public void SetTimeScale(float timeScale) {
        if (_turnTween != null && !_turnTween.IsComplete()) {
            _turnTween.timeScale = timeScale;
        }
    }
}
