/*
 * Shows a skill's remaining time by draining two fill images from full to empty over the given
 * time. Registering with GameManager lets the game pause, interrupt or rescale the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SkillCountDownTip : Singleton<SkillCountDownTip>, DoTimeEvent {

    public Image[] skillCountDownIMG;

    Tween _countDownTween;

    public void Interrupt() {
        if (_countDownTween.IsActiveAndNotComplete()) {
            // Completing the tween on kill leaves the tweened image at its end fill of 0.
            _countDownTween.Kill(true);
        }
    }

    public void Pause(bool pause) {
        if (_countDownTween.IsActiveAndNotComplete()) {
            HelperExptension.Pause(_countDownTween, pause);
        }
    }

    public void SetTimeScale(float timeScale) {
        if (_countDownTween.IsActiveAndNotComplete()) {
            _countDownTween.timeScale = timeScale;
        }
    }

    void Start() {
        Singleton<GameManager>.main.AddTimeEvent(this);
    }

    public void StartSkillCountDown(float continueTime) {
        foreach (var item in skillCountDownIMG)
        {
            item.fillAmount = 1;
        }
        // A countdown still running is stopped, so one tween alone drives the fill.
        HelperExptension.Interrupt(_countDownTween);
        // Only the first image is tweened, linearly: with continueTime 5 it is half full at 2.5 s.
        // The second image copies it on each update, so at least two images are needed.
        _countDownTween = skillCountDownIMG[0].DOFillAmount(0, continueTime).SetEase(Ease.Linear);
        _countDownTween.OnUpdate(()=> {
            skillCountDownIMG[1].fillAmount = skillCountDownIMG[0].fillAmount;
        });
    }
}
