/*
 * Fades the intro music up from silence at start and, until the show is over, passes focus loss to
 * Pause on both intro sources.
 */
using UnityEngine;

public class StartShowAudio : Singleton<StartShowAudio> {
    public AudioSource showBGM;
    public AudioSource chaosSound;
    public AudioClip[] talking;

    private void Start() {
        showBGM.volume = 0;
        SoundManager.main.SoundVolumeLerp(AudioSourceVolumeChangeType.GameStartShowBGM, showBGM, 1, 3);
    }

    void OnApplicationFocus(bool isFocus) {
        if (!GameManager.main.startShowOver) {
            showBGM.Pause(!isFocus);
            chaosSound.Pause(!isFocus);
        }
    }
}
