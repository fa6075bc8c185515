/*
 * Runs the revive countdown. PlayCountDown resets the count to 9 and restarts a repeating invoke
 * of PlayAnimation, which shows the next digit sprite and replays a manually sampled animation for
 * it. Pause, Choose and Interrupt act on that invoke, and Pause also freezes the sampled
 * animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ReviveCountDown : Singleton<ReviveCountDown>, DoTimeEvent {
    public Image numberIMG;
    public Animation _animation;

    private AnimationState _animationState;
    private float _progress;
    private DoInvoke playAnimationInvoke;
    private bool isPause = false;
    private int countDown = 9;

    void Awake() {
        playAnimationInvoke = new DoInvoke(this, "PlayAnimation", 0, 1);
    }

    public void PlayCountDown() {
        isPause = false;
        countDown = 9;
        playAnimationInvoke.RestartInvoke(1);
    }

    private void PlayAnimation() {
        // The digit is shown before the decrement, so digits 9 down to 0 appear. Showing 0 leaves
        // countDown at -1, which cancels the revive and stops the invoke instead of playing the
        // animation.
        numberIMG.sprite = Singleton<ComboGetScore>.main.numbers[countDown--];
        if (countDown < 0) {
            Singleton<GameSceneUI>.main.ReviveCancel();
            playAnimationInvoke.CancelInvoke();
        } else {
            StopPlayAnimation();
            StartCoroutine("IPlayAnimation");
        }
    }

    /// <summary>
    /// stop the animation play
    /// </summary>
    public void StopPlayAnimation() {
        StopCoroutine("IPlayAnimation");
    }

    IEnumerator IPlayAnimation() {
        _animation.Play("Revive Count Down");
        _animationState = _animation["Revive Count Down"];
        _progress = 0;

        // The clip is stepped by GameGrobal.deltaTime instead of playing on its own, so isPause
        // can hold it on its current frame.
        while (_progress < 1) {
            if (!isPause) {
                _progress += GameGrobal.deltaTime;
                _animationState.normalizedTime = _progress / _animationState.length;
                _animation.Sample();
            }
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }

    public void Choose() {
        playAnimationInvoke.CancelInvoke();
    }

    public void Pause(bool pause) {
        isPause = pause;
        playAnimationInvoke.Pause(pause);
    }

    public void Interrupt() {
        playAnimationInvoke.CancelInvoke();
    }

    public void SetTimeScale(float timeScale) {
    }
}
