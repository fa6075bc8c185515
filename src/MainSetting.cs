/*
 * Runs the settings panel. Awake copies the saved audio, vibration, control and shadow choices
 * into the toggles and sprites, localizes every label and shows either the bind button or the
 * logout button depending on registration. Each toggle handler writes the new choice to
 * PlayerPrefs or GameSave, tints its label white when on and blue-grey when off, and plays the
 * button sound. SelectControlType stores the control scheme and highlights its sprite. Bind and
 * Exit hand the work to UserManager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainSetting : Singleton<MainSetting> 
{
	public Toggle musicToggle;
	public Toggle effectToggle;
	public Toggle shadowToggle;
	public Toggle shakeToggle;

	public Image sildeControl;
	public Image padControl;

	public Sprite[] sildeSprites;
	public Sprite[] padSprites;
	public Sprite[] gravitySprites;

	/// <summary>
	/// Replaced in Awake by the stored "ControlType" preference.
	/// </summary>
	public ControlType controlType = ControlType.Silde;

	public Text shadowLabel;
	public Text soundLabel;
	public Text musicLabel;
	public Text shakeLabel;
    public Text tutorialLabel;
    public Text inputLabel;
    public Text dragLabel;
    public Text dpadLabel;
    public Text binding;
    public Text logout;
    public Text logout2;

    public GameObject bindButtonGo;
    public GameObject exitButtonGo;

    private void Awake()
	{
		musicToggle.isOn = SoundManager.main.GetBGMEnabled ();
		if (musicToggle.isOn)
			musicLabel.color = new Color (1, 1, 1);
		else
			musicLabel.color = new Color (0.25f,0.35f,0.58f);
		
		effectToggle.isOn = SoundManager.main.GetSoundEnabled ();
		if (effectToggle.isOn)
			soundLabel.color = new Color (1, 1, 1);
		else
			soundLabel.color = new Color (0.25f,0.35f,0.58f);

		// A shake value of 0 means vibration is on; SwitchShake writes 0 for on and 1 for off.
		shakeToggle.isOn = GameSave.main.shake.Equals(0);
		if (shakeToggle.isOn)
			shakeLabel.color = new Color (1, 1, 1);
		else
			shakeLabel.color = new Color (0.25f,0.35f,0.58f);

        // Defaults to 0 when nothing is stored, and SelectControlType writes the value back.
        SelectControlType(PlayerPrefs.GetInt("ControlType", 0));

        // The shadow toggle appears only when "ShadowSetting" is 1. Its state comes from the
        // "Shadow" string, and any value other than "on" shows it as off.
        if (PlayerPrefs.GetInt ("ShadowSetting") == 1) 
		{
			shadowToggle.gameObject.SetActive (true);
			if (PlayerPrefs.GetString ("Shadow") == "on") 
			{
				shadowToggle.isOn = true;
				shadowLabel.color = new Color (1, 1, 1);
			} 
			else 
			{
				shadowToggle.isOn = false;
				shadowLabel.color = new Color (0.25f,0.35f,0.58f);
			}
		} 
		else
			shadowToggle.gameObject.SetActive (false);

		soundLabel.text = Localization.Get("SOUNDS");
		musicLabel.text = Localization.Get("MUSIC");
		shakeLabel.text = Localization.Get("VIBRATE");
		tutorialLabel.text = Localization.Get("TUTORIAL");
		inputLabel.text = Localization.Get("CONTROLS");
		dragLabel.text = Localization.Get("DRAG");
		dpadLabel.text = Localization.Get("DPAD");
		shadowLabel.text = Localization.Get("SHADOW");
		binding.text = Localization.Get("BIND");
		logout.text = Localization.Get("LOGOUT");
		logout2.text = Localization.Get("LOGOUT");
		sildeControl.SetNativeSize ();
		padControl.SetNativeSize ();

        // A value of 0 means the account is not registered yet, so binding is offered instead of
        // logout.
        if(GameSave.main.isRegistered == 0)
        {
            bindButtonGo.SetActive(true);
            exitButtonGo.SetActive (false);
        }
        else
        {
            bindButtonGo.SetActive (false);
            exitButtonGo.SetActive (true);
        }
    }

	/// <summary>
	/// Both images are first reset to their unselected sprite (index 0), and then the chosen scheme
	/// gets index 1, so each sprite array needs at least two entries. A type outside the two cases
	/// leaves both unselected. Native size is applied again because the selected and unselected
	/// sprites can differ in size.
	/// </summary>
	public void SelectControlType(int type)
	{
        PlayerPrefs.SetInt ("ControlType",type);
		controlType = (ControlType)type;
		sildeControl.sprite = sildeSprites [0];
		padControl.sprite = padSprites [0];
		switch (controlType)
		{
			case ControlType.Silde :
				sildeControl.sprite = sildeSprites [1];
				break;
			case ControlType.Pad :
				padControl.sprite = padSprites [1];
				break;
		}
		sildeControl.SetNativeSize ();
		padControl.SetNativeSize ();
	}

	public void SwitchAudioEffect()
	{
		if (effectToggle.isOn) 
		{
			// The "Sound" preference stores 0 for on and 1 for off, the reverse of the toggle.
			PlayerPrefs.SetInt ("Sound", 0);
			SoundManager.main.SetSoundEnabled (true);
			soundLabel.color = new Color (1,1,1);
		}
		else
		{
			PlayerPrefs.SetInt ("Sound", 1);
			SoundManager.main.SetSoundEnabled (false);
			soundLabel.color = new Color (0.25f,0.35f,0.58f);
		}
		SoundManager.main.Button ();
	}

	public void SwitchMusic()
	{
		if (musicToggle.isOn) 
		{
			PlayerPrefs.SetInt ("Music", 0);
			SoundManager.main.SetBGMEanbled (true);
			musicLabel.color = new Color (1, 1, 1);
		}
		else
		{
			PlayerPrefs.SetInt ("Music", 1);
			SoundManager.main.SetBGMEanbled (false);
			musicLabel.color = new Color (0.25f,0.35f,0.58f);
		}
		// Pauses the background music exactly when SoundManager now reports it as disabled.
		SoundManager.main.SetBGMPause (!SoundManager.main.GetBGMEnabled ());
		SoundManager.main.Button ();
	}

	public void SwitchShadow()
	{
		if (shadowToggle.isOn) 
		{
			PlayerPrefs.SetInt ("Shadow", 0);
			shadowLabel.color = new Color (1,1,1);
		}
		else
		{
			PlayerPrefs.SetInt ("Shadow", 1);
			shadowLabel.color = new Color (0.25f,0.35f,0.58f);
		}
		// The "Shadow" key ends up holding the string "on" or "off", the form that Awake reads.
		PlayerPrefs.SetString("Shadow", shadowToggle.isOn ? "on" : "off");
		SoundManager.main.Button ();
	}

	public void SwitchShake()
	{
        // GameSave.shake, set below, is the value Awake later reads; the "Shake" key is written as
        // a string and then as an int.
        PlayerPrefs.SetString ("Shake", shakeToggle.isOn ? "on" : "off");
		if (shakeToggle.isOn)
		{
            PlayerPrefs.SetInt ("Shake", 0);
            GameSave.main.shake = 0;
			shakeLabel.color = new Color (1,1,1);
		}
		else
		{
			PlayerPrefs.SetInt ("Shake", 1);
			GameSave.main.shake = 1;
			shakeLabel.color = new Color (0.25f,0.35f,0.58f);
		}
		SoundManager.main.Button ();
	}

    public void Bind()
    {
        UserManager.main.BindGameObject.SetActive(true);
    }

    public void Exit()
    {
        UserManager.main.Logout();
    }
}
