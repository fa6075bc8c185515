/*
 * Runs the in-game settings panel. Awake copies the stored music, sound and vibration states onto
 * three toggles, tints their labels, restores the saved control scheme and fills every label from
 * Localization. Each Switch method runs when its toggle changes: it stores the new state in
 * PlayerPrefs and in SoundManager or GameSave, then retints the label. SelectControlType records
 * and highlights a scheme but turns both control scripts off, and SetControlEnable later turns on
 * only the selected one and informs the ball's movement. BackMenu and ReloadScene reset the game
 * speed to 1 and load another scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSetting : Singleton<GameSetting> {
    public Toggle musicToggle;    //設定音樂ToggleUI (inspector 設定)
    public Toggle effectToggle;    //設定特效ToggleUI (inspector 設定)
    public Toggle shakeToggle;    //設定震動ToggleUI (inspector 設定)

    public Image sildeControl;
    public Image padControl;
    public Sprite[] sildeSprites;
    public Sprite[] padSprites;
    public Sprite[] gravitySprites;

    public SnowBallPadControl padControlScript;
    public SnowBallSildeControl sildeControlScript;

    public ControlType controlType;

    public Text musicText;
    public Text effectText;
    public Text shakeText;
    public Text backMenu;
    public Text continueGame;
    public Text restart;
    public Text settingTitleLabel;
    public Text controlTypeLabel;
    public Text typePadLabel;
    public Text typeFingerLabel;

    /// <summary>
    /// Created in Awake with SetControlActive as its target method, given by name.
    /// </summary>
    DoInvoke setControlActiveInvoke;

    void Awake() {
        musicToggle.isOn = SoundManager.main.GetBGMEnabled();
        if(musicToggle.isOn) {
            // Light blue marks an enabled option and dark blue a disabled one; the same two
            // colours are repeated in every Switch method, so a palette change must be made in
            // each place.
            musicText.color = new Color(100 / 255.0f, 200 / 255.0f, 230 / 255.0f);
        }else {
            musicText.color = new Color(63 / 255.0f, 88 / 255.0f, 149 / 255.0f);
        }
        effectToggle.isOn = SoundManager.main.GetSoundEnabled();
        if(effectToggle.isOn) {
            effectText.color = new Color(100 / 255.0f, 200 / 255.0f, 230 / 255.0f);
        } else {
            effectText.color = new Color(63 / 255.0f, 88 / 255.0f, 149 / 255.0f);
        }
        // Vibration counts as on when the saved shake value is 0, so the toggle is the inverse of
        // the stored number.
        shakeToggle.isOn = GameSave.main.shake.Equals(0);
        if(shakeToggle.isOn) {
            shakeText.color = new Color(100 / 255.0f, 200 / 255.0f, 230 / 255.0f);
        } else {
            shakeText.color = new Color(63 / 255.0f, 88 / 255.0f, 149 / 255.0f);
        }

        // PlayerPrefs.GetInt returns 0 for a key that was never saved, so a first run selects the
        // scheme whose enum value is 0.
        SelectControlType(PlayerPrefs.GetInt("ControlType"));

        musicText.text = Localization.Get("MUSIC");
        effectText.text = Localization.Get("SOUNDS");
        shakeText.text = Localization.Get("VIBRATE");
        backMenu.text = Localization.Get("RETURNMENU");
        continueGame.text = Localization.Get("CONTINUE");
        restart.text = Localization.Get("RESTART");
        settingTitleLabel.text = Localization.Get("SETTINGS");
        controlTypeLabel.text = Localization.Get("CONTROLS");
        typePadLabel.text = Localization.Get("DPAD");
        typeFingerLabel.text = Localization.Get("DRAG");
        setControlActiveInvoke = new DoInvoke(this, "SetControlActive", 0.5f, true);
    }

    /// <summary>
    /// Target of the DoInvoke built in Awake; it enables whichever scheme SelectControlType last
    /// stored.
    /// </summary>
    void SetControlActive() {
        SetControlEnable(true);
    }

    public void SelectControlType(int type) {
        PlayerPrefs.SetInt("ControlType", type);
        controlType = (ControlType)type;
        // Both buttons are first reset to sprite 0 so that only the chosen scheme shows sprite 1;
        // a value matching neither Silde nor Pad leaves both unselected, and each sprite array
        // needs at least two entries.
        sildeControl.sprite = sildeSprites[0];
        padControl.sprite = padSprites[0];
        switch(controlType) {
            case ControlType.Silde:
                sildeControl.sprite = sildeSprites[1];
                    break;
            case ControlType.Pad:
                padControl.sprite = padSprites[1];
                break;
            default:
                break;
        }
        // Selected and unselected sprites may differ in size, so each image is resized to match
        // its new sprite.
        padControl.SetNativeSize();
        sildeControl.SetNativeSize();

        // Both schemes end up off here; input returns only when SetControlEnable(true) runs, for
        // example through SetControlActive.
        sildeControlScript.ControlActive(false);
        padControlScript.ControlActive(false);
    }

    public void SetControlEnable(bool enabled) {
        switch(controlType) {
            case ControlType.Silde:
                sildeControlScript.ControlActive(enabled);
                break;
            case ControlType.Pad:
                padControlScript.ControlActive(enabled);
                break;
            default:
                break;
        }
        // Unity's object check is false for null or destroyed objects, so this also works before
        // the ball exists.
        if(GameManager.main.ballInformation) {
            GameManager.main.ballInformation.ballMove.OnControlEnabled(enabled);
        }
    }

    //設定按下音效Toggle時會呼叫的函數 (inspector 設定把此函數跟預製物toggle結合)
    public void SwitchAudioEffect() {
        // Reads the value the toggle already holds after the change; "Sound" stores 0 for on and 1
        // for off, the same inverted convention as vibration.
        if(effectToggle.isOn) {
            PlayerPrefs.SetInt("Sound", 0);
            SoundManager.main.SetSoundEnabled(true);
            effectText.color = new Color(100 / 255.0f, 200 / 255.0f, 230 / 255.0f);
        } else {
            PlayerPrefs.SetInt("Sound", 1);
            SoundManager.main.SetSoundEnabled(false);
            effectText.color = new Color(63 / 255.0f, 88 / 255.0f, 149 / 255.0f);
        }
        // The click sound plays only once the start show is over, so toggle changes made during
        // setup stay silent.
        if(GameManager.main.startShowOver) {
            SoundManager.main.Button();
        }
    }

    //設定按下音樂Toggle時會呼叫的函數 (inspector 設定把此函數跟預製物toggle結合)
    public void SwitchMusic() {
        if(musicToggle.isOn) {
            PlayerPrefs.SetInt("Music", 0);
            SoundManager.main.SetBGMEanbled(true);
            musicText.color = new Color(100 / 255.0f, 200 / 255.0f, 230 / 255.0f);
        } else {
            PlayerPrefs.SetInt("Music", 1);
            SoundManager.main.SetBGMEanbled(false);
            musicText.color = new Color(63 / 255.0f, 88 / 255.0f, 149 / 255.0f);
        }
        // Pauses the background music when it was just disabled and resumes it when it was
        // enabled.
        SoundManager.main.SetBGMPause(!SoundManager.main.GetBGMEnabled());
        if(GameManager.main.startShowOver) {
            SoundManager.main.Button();
        }
    }

    //設定按下震動Toggle時會呼叫的函數 (inspector 設定把此函數跟預製物toggle結合)
    public void SwitchShake() {
        if(shakeToggle.isOn) {
            PlayerPrefs.SetInt("Shake", 0);
            GameSave.main.shake = 0;
            shakeText.color = new Color(100 / 255.0f, 200 / 255.0f, 230 / 255.0f);
        } else {
            PlayerPrefs.SetInt("Shake", 1);
            GameSave.main.shake = 1;
            shakeText.color = new Color(63 / 255.0f, 88 / 255.0f, 149 / 255.0f);
        }
        if(GameManager.main.startShowOver) {
            SoundManager.main.Button();
        }
    }

    public void BackMenu() {
        SoundManager.main.ChangeBGM(BGMType.MAIN);
        GameManager.main.SetTimeScale(1);
        // Online players have their data saved and go to the Main scene. Otherwise the Data and
        // CheckNetwork objects are destroyed, Login is loaded and isOnline is reset to true.
        // LoadScene takes effect on the next frame, so the flag is already set when Login starts.
        if(GameSave.main.isOnline == true) {
            UserManager.main.SaveData();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        } else {
            Destroy(Data.main.gameObject);
            Destroy(CheckNetwork.main.gameObject);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
            GameSave.main.isOnline = true;
        }
    }

    public void ReloadScene() {
        if(GameSave.main.isOnline==true) {
            UserManager.main.SaveData();
        }
        GameManager.main.SetTimeScale(1);
        if(GameGrobal.isGuide==false) {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Demo 2");
        } else {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Guide");
        }
    }
}
