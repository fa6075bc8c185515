/*
 * Forwards timed moments of the intro animation to other singletons: AnimationOver ends the show,
 * PlayOver lets GameStartShow start the scene once the path is done, and the others lerp the chaos
 * sound or a random talking clip.
 */
using UnityEngine;

public class StartShowAnimation : MonoBehaviour {
    private void AnimationOver() {
        GameStartShow.main.ShowOver();
    }

    //動畫播放結束
    private void PlayOver() {
        GameStartShow.main.CheckCanPlay();
    }

    //攝影機轉動球方向
    private void CameraTurnToBall() {
        SoundManager.main.SoundVolumeLerp(AudioSourceVolumeChangeType.GameStartShowChaos, StartShowAudio.main.chaosSound, 0, 0.5f);
    }
    //攝影機回到原本方向
    private void CameraTurnToBallBack() {
        SoundManager.main.SoundVolumeLerp(AudioSourceVolumeChangeType.BirdSound,StartShowAudio.main.talking[Random.Range(0, StartShowAudio.main.talking.Length)], 1,0.5f);
    }

    //球跑過來
    private void AnimalRush() {
        SoundManager.main.SoundVolumeLerp(AudioSourceVolumeChangeType.GameStartShowChaos, StartShowAudio.main.chaosSound, 1, 0.01f);
    }
}
