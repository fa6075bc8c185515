/*
 * Drives the game's login screen. It first checks the client version with the server, then logs in
 * by one of several routes: saved credentials, a typed username and password, an email address, a
 * third-party id, or a device id. Every route ends in a request answered by LoginCallback. A
 * successful login loads the player's save from the server into the shared GameSave singleton,
 * merges offline gold and high score, writes the save straight back, and then opens the new-player
 * guide or loads the Loading scene. Each request goes through Net.Instance with an action number
 * and a callback, and most show loadingGo until a callback or Tip hides it. The same object also
 * handles account settings: password, email, parents' details, account binding and the third-party
 * authorization buttons.
 */
using System;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LumenWorks.Framework.IO.Csv;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// Awake destroys any extra copy, so the inspector references below are read from the single
/// instance that survives scene loads.
/// </summary>
public class UserManager : Singleton<UserManager>
{
    public Text mainLoginLabel;
    public Text loginTitleLabel;
    public Text loginUsernameLabel;
    public Text loginPasswordLabel;
    public Text loginButtonLabel;
    public Text loginBackLabel;
    public Text loginNewAccount;
    public Text registerTitleLabel;
    public Text registerUsernameLabel;
    public Text registerPasswordLabel;
    public Text registerConfirmPasswordLabel;
    public Text registerSendLabel;
    public Text registerReturnLabel;
    public Text fastUsernameLabel;
    public Text fastSendLabel;
    public Text fastTitleLabel;
    public Text bindUsernameLabel;
    public Text bindPasswordLabel;
    public Text bindConfirmPasswordLabel;
    public Text needUpdateText;
    public Text needUpdateTitleText;
    public Text needUpdateButtonText;
    public Text needUpdateButtonText2;

    public GameObject loadingGo;
    public GameObject tipGo;
    public GameObject needUpdateGo;
    public GameObject fastLoginTipGo;
    public Text tipTitle;
    public Text tipText;
    public Text fastLoginTipTitle;
    public Text fastLoginTipText;
    public Text fastLoginTipButton1;
    public Text fastLoginTipButton2;

    /// <summary>
    /// The request methods read these fields directly. Some are cleared right after sending; others
    /// stay filled because a callback reads them again.
    /// </summary>
    public InputField PidInputField;
    public InputField PasswordInputField;
    public InputField RegisterPidInputField;
    public InputField RegisterPasswordInputField;
    public InputField ConfirmRegisterPasswordInputField;
    public InputField FastRegisterPidInputField;
    public InputField RetailIdRegisterPidInputField;

    public InputField OldPasswordInputField;
    public InputField NewPasswordInputField;
    public InputField NewPasswordInputField2;

    public InputField EmailInputField;
    public InputField YzmInputField;

    public InputField FatherInputField;
    public InputField FatherBirthdayInputField;
    public InputField MotherInputField;
    public InputField MotherBirthdayInputField;

    public InputField BindPidInputField;
    public InputField BindPasswordInputField;
    public InputField BindConfirmPasswordInputField;

    /// <summary>
    /// Callbacks and Guide toggle these panels. BgGameObject, MainGameObject, LoginGameObject and
    /// RegisterGameObject are hidden together before each scene load.
    /// </summary>
    public GameObject BgGameObject;
    public GameObject MainGameObject;
    public GameObject LoginGameObject;
    public GameObject RegisterGameObject;
    public GameObject FastRegisterGameObject;
    public GameObject FastLoginGameObject;
    public GameObject FastLoginButtonGameObject;
    public GameObject SelectGameObject;
    public GameObject UpdatePasswordGameObject;
    public GameObject UpdateEmailGameObject;
    public GameObject UpdateInfoGameObject;
    public GameObject SettingGameObject;
    public GameObject RetailIdRegisterGameObject;
    public GameObject BindGameObject;

    /// <summary>
    /// Account source type sent with third-party requests. DeviceRegister sets it to 4, and
    /// CheckAuthCallback ties index 4 to the device binding that BindingThirdParty sends with
    /// SystemInfo.deviceUniqueIdentifier.
    /// </summary>
    public int _thirdPartyType;
    /// <summary>
    /// CheckAuthCallback indexes this 0 to 4 in the order of its GooglePlus, Facebook, Wechat, QQ
    /// and Device flags, so the array needs at least five buttons in that order.
    /// </summary>
    public Button[] AuthButton;
    /// <summary>
    /// Account id from the last LoginCallback; an Id of 0 there means the login failed.
    /// </summary>
    int _id;
    /// <summary>
    /// Username last typed into the login form when it did not look like an email address.
    /// </summary>
    string _pid;
    /// <summary>
    /// Remembered by ThirdPartyLogin so RetailIdRegister can send it after the user picks a
    /// username.
    /// </summary>
    string _thirdPartyId;

    /// <summary>
    /// Comma-split usernames returned for this device by CheckDeviceIdCallback; only the first
    /// entry is used to log in.
    /// </summary>
    string[] _pidArray;

    public GameObject _guide;
    public GameObject _guideEnd;
    public Text _guideTitle;
    public Text _guideTip;
    public Text _guideButton1;
    public Text _guideButton2;

    public Text _guideEndTitle;
    public Text _guideEndTip;
    public Text _guideEndButton1;

    /// <summary>
    /// True on the device-id path and false after Login. LoadDataCallback uses it to choose between
    /// fastLoginTipGo and _guide for a new player.
    /// </summary>
    public bool _isFastLogin;

    /// <summary>
    /// A second UserManager that arrives with a newly loaded scene destroys itself at once, so the
    /// first instance keeps its state and pending callbacks.
    /// </summary>
    void Awake()
    {
        if (FindObjectsOfType<UserManager>().Length > 1)
        {
            // Returning here stops the duplicate from resetting the network settings or starting a
            // second version check.
            Destroy(gameObject);
            return;
        }
        // Passing the component keeps its whole GameObject alive across SceneManager.LoadScene
        // calls. LogoutCallback undoes this by destroying the object.
        DontDestroyOnLoad(this);

        //服务器地址
        NetWriter.SetUrl("game.example:9003");
        // Both network settings are applied before PingIP starts, because that coroutine sends the
        // first request as soon as the ping ends.
        NetWriter.SetMd5Key("YOUR_MD5_KEY");

        // Lowers the resolution once per GameSave lifetime on dense screens. At 540 dpi, zoom is
        // 270 / 540 = 0.5, so a 1080 x 1920 screen is set to 540 x 960 full screen. At 270 dpi or
        // less nothing changes.
        if (!Singleton<GameSave>.main.changeDpi)
        {
            float zoom = 1;
            int width = Screen.width;
            int height = Screen.height;
            if (Screen.dpi > 270)
            {
                zoom = 270 / Screen.dpi;
                // The int casts truncate: 1081 * 0.5 = 540.5 becomes 540.
                Screen.SetResolution((int)(width * zoom), (int)(height * zoom), true);
            }

            // Set even when no resize happened, so later Awake calls skip the check.
            Singleton<GameSave>.main.changeDpi = true;
        }

        Application.targetFrameRate = 30;

        //初始化设置
        Singleton<GameSave>.main.music = PlayerPrefs.GetInt("Music");
        // PlayerPrefs.GetInt returns 0 for a key never written, so on a first launch Music, Sound
        // and Shake all start at 0.
        Singleton<GameSave>.main.sound = PlayerPrefs.GetInt("Sound");
        Singleton<GameSave>.main.shake = PlayerPrefs.GetInt("Shake");

        // Starts the version check, which also arms the ten-second LoginOverTime timer.
        StartCoroutine(PingIP());

        //快速注册登录
        fastLoginTipTitle.text = Localization.Get("NOTICE");
        fastLoginTipText.text = Localization.Get("LOGINNOTICE");
        fastLoginTipButton1.text = Localization.Get("OK");
        fastLoginTipButton2.text = Localization.Get("CANCEL");

        //引导
        _guideTitle.text = Localization.Get("NOTICE");
        _guideTip.text = Localization.Get("GUIDE1");
        _guideButton1.text = Localization.Get("OK");
        _guideButton2.text = Localization.Get("SKIP");

        _guideEndTitle.text = Localization.Get("NOTICE");
        _guideEndTip.text = Localization.Get("GUIDEEND");
        _guideEndButton1.text = Localization.Get("OK");
    }

    /// <summary>
    /// Shows the overlay, arms LoginOverTime for 10 seconds, waits frame by frame until the ping to
    /// the game host reports isDone, then sends the client version as action 1025. The request is
    /// sent whatever time the ping measured. Only the timer ends the wait early: LoginOverTime
    /// calls StopAllCoroutines, which stops this coroutine if it is still looping.
    /// </summary>
    public IEnumerator PingIP()
    {
        Ping ping = new Ping("game.example");
        loadingGo.SetActive(true);
        // Invoke and CancelInvoke find the method by its string name. Renaming LoginOverTime means
        // changing this call and every CancelInvoke call.
        Invoke("LoginOverTime", 10);
        while (!ping.isDone)
        {
            Debug.Log(ping.time);
            yield return null;
        }

        ActionParam param = new ActionParam();
        param["Version"] = VersionSettings.Version;
        Net.Instance.Send(1025, CheckVersionCallback, param, true);
    }

    /// <summary>
    /// A NeedUpdate of 0 lets the client continue. With a saved password it logs in again with the
    /// stored pid and pwd through action 1003. Otherwise it cancels the timer and hides the overlay
    /// so the user can pick a login route. Any other value opens the update panel.
    /// </summary>
    void CheckVersionCallback(ActionResult obj)
    {
        if(obj.Get<int>("NeedUpdate") == 0)
        {
            // Only the saved password decides whether to retry; the stored pid is sent as read,
            // even if it is empty.
            if (PlayerPrefs.GetString("pwd", string.Empty) != string.Empty)
            {
                ActionParam p = new ActionParam();
                p["Pid"] = PlayerPrefs.GetString("pid", string.Empty);
                p["Password"] = PlayerPrefs.GetString("pwd", string.Empty);
                Net.Instance.Send(1003, LoginCallback, p, true);
            }
            else
            {
                CancelInvoke("LoginOverTime");
                loadingGo.SetActive(false);
            }
        }
        else
        {
            needUpdateGo.SetActive(true);
        }
       
    }

    /// <summary>
    /// Runs after Awake and fills the static labels and placeholder hints from Localization. The
    /// register and bind placeholders use the same format keys whose rules Register and Bind
    /// enforce.
    /// </summary>
    void Start()
    {
        mainLoginLabel.text = Localization.Get("LOGIN") + "/" + Localization.Get("REGISTER");
        loginTitleLabel.text = Localization.Get("LOGIN");
        loginUsernameLabel.text = Localization.Get("USERNAME") + " :";
        loginPasswordLabel.text = Localization.Get("PASSWORD") + " :";
        loginButtonLabel.text = Localization.Get("LOGIN");
        loginBackLabel.text = Localization.Get("RETURN");
        loginNewAccount.text = Localization.Get("REGISTER_NEW_ACCOUNT");
        registerTitleLabel.text = Localization.Get("REGISTER");
        registerUsernameLabel.text = Localization.Get("USERNAME") + " :";
        registerPasswordLabel.text = Localization.Get("PASSWORD") + " :";
        registerConfirmPasswordLabel.text = Localization.Get("CONFIRMPASSWORD") + " :";
        registerSendLabel.text = Localization.Get("SEND");
        registerReturnLabel.text = Localization.Get("RETURN");
        fastTitleLabel.text = Localization.Get("FASTREGISTER");
        fastUsernameLabel.text = Localization.Get("USERNAME") + " :";
        fastSendLabel.text = Localization.Get("SEND");
        bindUsernameLabel.text = Localization.Get("USERNAME") + " :";
        bindPasswordLabel.text = Localization.Get("PASSWORD") + " :";
        bindConfirmPasswordLabel.text = Localization.Get("CONFIRMPASSWORD") + " :";

        RegisterPidInputField.placeholder.GetComponent<Text>().text = Localization.Get("NOTICE_USERNAME_FORMAT");
        RegisterPasswordInputField.placeholder.GetComponent<Text>().text = Localization.Get("NOTICE_PASSWORD_FORMAT");
        ConfirmRegisterPasswordInputField.placeholder.GetComponent<Text>().text = Localization.Get("NOTICE_PASSWORD_FORMAT");

        BindPidInputField.placeholder.GetComponent<Text>().text = Localization.Get("NOTICE_USERNAME_FORMAT");
        BindPasswordInputField.placeholder.GetComponent<Text>().text = Localization.Get("NOTICE_PASSWORD_FORMAT");
        BindConfirmPasswordInputField.placeholder.GetComponent<Text>().text = Localization.Get("NOTICE_PASSWORD_FORMAT");

        needUpdateTitleText.text = Localization.Get("NOTICE");
        needUpdateText.text = Localization.Get("NEEDUPDATE");
        needUpdateButtonText.text = Localization.Get("UPDATE");
        needUpdateButtonText2.text = Localization.Get("OFFLINE");

    }

    /// <summary>
    /// Validates in a fixed order, showing one Tip per failure and clearing only the fields
    /// involved. The order is: both fields non-empty, username 6 to 10 characters, username only
    /// ASCII letters and digits, password 6 to 20 characters, then password equal to its
    /// confirmation. Example: "ab_1234" passes the length check at 7 characters but fails on the
    /// underscore.
    /// </summary>
    public void Register()
    {
        //判空
        if (RegisterPidInputField.text == string.Empty || RegisterPasswordInputField.text == string.Empty)
        {
            Tip("NOTICE_CANT_BE_EMPTY");
            return;
        }

        //限制非法
        if (RegisterPidInputField.text.Length > 10 || RegisterPidInputField.text.Length < 6)
        {
            Tip("NOTICE_WRONG_FORMAT");
            RegisterPidInputField.text = string.Empty;
            return;
        }

        // The class matches any character outside A-Z, a-z and 0-9, so a single match anywhere
        // rejects the name. Accented and non-Latin letters are rejected too.
        Regex reg = new Regex("[^A-Za-z0-9]");
        if (reg.IsMatch(RegisterPidInputField.text))
        {
            Tip("NOTICE_CANT_INCLUDE_SPECIALCHAR");
            RegisterPidInputField.text = string.Empty;
            return;
        }

        // Only the password is length-checked. A confirmation of any other length fails the
        // equality test below instead.
        if (RegisterPasswordInputField.text.Length > 20 || RegisterPasswordInputField.text.Length < 6)
        {
            Tip("NOTICE_WRONG_FORMAT");
            RegisterPasswordInputField.text = string.Empty;
            ConfirmRegisterPasswordInputField.text = string.Empty;
            return;
        }

        //两次密码不同
        if (RegisterPasswordInputField.text == ConfirmRegisterPasswordInputField.text)
        {
            // The fields are left filled because RegisterCallback reads them again to log in once
            // the account exists.
            ActionParam param = new ActionParam();
            param["Pid"] = RegisterPidInputField.text;
            param["Password"] = RegisterPasswordInputField.text;
            Net.Instance.Send(1010, RegisterCallback, param, true);
            loadingGo.SetActive(true);
        }
        else
        {
            Tip("NOTICE_PASSWORD_DIFFERENT");
            RegisterPasswordInputField.text = string.Empty;
            ConfirmRegisterPasswordInputField.text = string.Empty;
            return;
        }

        
    }

    /// <summary>
    /// On Success 1, logs in with the username and password still in the register fields. Any other
    /// value is shown as a taken username and clears all three fields.
    /// </summary>
    void RegisterCallback(ActionResult obj)
    {
        if (obj.Get<int>("Success") == 1)
        {
            ActionParam p = new ActionParam();
            p["Pid"] = RegisterPidInputField.text;
            p["Password"] = RegisterPasswordInputField.text;
            Net.Instance.Send(1003, LoginCallback, p, true);
            loadingGo.SetActive(true);
        }
        else
        {
            Tip("NOTICE_USERNAME_ALREADY_USED");
            RegisterPidInputField.text = string.Empty;
            RegisterPasswordInputField.text = string.Empty;
            ConfirmRegisterPasswordInputField.text = string.Empty;
        }
    }

    public void AuthLogin(int i)
    {
    }

    /// <summary>
    /// Asks the server (action 1011) whether an account exists for the current _thirdPartyType and
    /// this id. An empty id returns without a request or overlay.
    /// </summary>
    public void ThirdPartyLogin(string id)
    {
        if (id == string.Empty)
            return;
        ActionParam param = new ActionParam();
        param["ThirdPartyType"] = _thirdPartyType;
        param["ThirdPartyId"] = id;
        _thirdPartyId = id;
        Net.Instance.Send(1011, ThirdPartyLoginCallback, param, true);
        loadingGo.SetActive(true);
    }

    /// <summary>
    /// Exist 1 comes with the account's Pid and Password, which are relayed to the normal login.
    /// Otherwise the panel opens where the user chooses a username for RetailIdRegister.
    /// </summary>
    void ThirdPartyLoginCallback(ActionResult obj)
    {
        if (obj.Get<int>("Exist") == 1)
        {
            ActionParam p = new ActionParam();
            p["Pid"] = obj.Get<string>("Pid");
            p["Password"] = obj.Get<string>("Password");
            Net.Instance.Send(1003, LoginCallback, p, true);
            loadingGo.SetActive(true);
        }
        else
        {
            RetailIdRegisterGameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Creates an account for the remembered third-party id under the typed username. The field can
    /// be cleared at once because the callback takes Pid and Password from the server reply, not
    /// from the field.
    /// </summary>
    public void RetailIdRegister()
    {
        ActionParam param = new ActionParam();
        param["Pid"] = RetailIdRegisterPidInputField.text;
        param["ThirdPartyType"] = _thirdPartyType;
        param["ThirdPartyId"] = _thirdPartyId;
        Net.Instance.Send(1012, RetailIdRegisterCallback, param, true);
        RetailIdRegisterPidInputField.text = string.Empty;
        loadingGo.SetActive(true);
    }

    /// <summary>
    /// Success 1 relays the server-issued credentials to login. Any other value is shown as a taken
    /// username, and the panel stays open with an empty field for another try.
    /// </summary>
    void RetailIdRegisterCallback(ActionResult obj)
    {
        if (obj.Get<int>("Success") == 1)
        {
            ActionParam p = new ActionParam();
            p["Pid"] = obj.Get<string>("Pid");
            p["Password"] = obj.Get<string>("Password");
            Net.Instance.Send(1003, LoginCallback, p, true);
            loadingGo.SetActive(true);
        }
        else
        {
            Tip("NOTICE_USERNAME_ALREADY_USED");
        }
    }

    /// <summary>
    /// Starts the one-tap route: marks the login as fast, sets the third-party type to 4, and asks
    /// the server (action 1000, no parameters) how many accounts match this device.
    /// </summary>
    public void DeviceRegister()
    {
        _isFastLogin = true;
        _thirdPartyType = 4;
        Net.Instance.Send(1000, CheckDeviceIdCallback, null, true);
        loadingGo.SetActive(true);
    }

    /// <summary>
    /// Count 0 creates a new account. Otherwise the server's Pid is a comma-separated list: "p1,p2"
    /// gives _pidArray = ["p1", "p2"] and logs in as "p1".
    /// </summary>
    void CheckDeviceIdCallback(ActionResult obj)
    {
        if (obj.Get<int>("Count") == 0)
        {
            ClickFastRegister();
        }
        else
        {
            _pidArray = obj.Get<string>("Pid").Split(',');
            FastLogin(_pidArray[0]);
        }
    }

    /// <summary>
    /// Requests a server-generated account (action 1001). FastRegisterPidInputField is cleared, but
    /// its text is never sent.
    /// </summary>
    public void ClickFastRegister()
    {
        Net.Instance.Send(1001, FastRegisterCallback, null, true);
        loadingGo.SetActive(true);
        FastRegisterPidInputField.text = string.Empty;
    }

    /// <summary>
    /// Relays the generated Pid and Password straight into action 1003, so the user never types
    /// them.
    /// </summary>
    void FastRegisterCallback(ActionResult obj)
    {
        ActionParam p = new ActionParam();
        p["Pid"] = obj.Get<string>("Pid");
        p["Password"] = obj.Get<string>("Password");
        Net.Instance.Send(1003, LoginCallback, p, true);
        loadingGo.SetActive(true);
    }

    /// <summary>
    /// Fetches the credentials for a known username (action 1002); FastLoginCallback then logs in
    /// with them.
    /// </summary>
    public void FastLogin(string pid)
    {
        ActionParam param = new ActionParam();
        param["Pid"] = pid;
        Net.Instance.Send(1002, FastLoginCallback, param, true);
        loadingGo.SetActive(true);
    }

    /// <summary>
    /// Same relay as FastRegisterCallback: the reply's Pid and Password go unchanged into action
    /// 1003.
    /// </summary>
    void FastLoginCallback(ActionResult obj)
    {
        ActionParam p = new ActionParam();
        p["Pid"] = obj.Get<string>("Pid");
        p["Password"] = obj.Get<string>("Password");
        Net.Instance.Send(1003, LoginCallback, p, true);
        loadingGo.SetActive(true);
    }

    /// <summary>
    /// Reads the typed pair and routes it. Text shaped like an email goes to action 1017, whose
    /// callback logs in with the Pid and Password the server returns. Anything else goes straight
    /// to action 1003. Both fields are cleared right after sending; neither callback depends on
    /// them because both read only the server reply.
    /// </summary>
    public void Login()
    {
        // Reset here so a later new-player check shows _guide rather than the fast-login tip.
        _isFastLogin = false;

        //判空
        if (PidInputField.text == string.Empty || PasswordInputField.text == string.Empty)
        {
            Tip("NOTICE_CANT_BE_EMPTY");
            return;
        }

        ActionParam param = new ActionParam();
        param["Pid"] = PidInputField.text;
        param["Password"] = PasswordInputField.text;

        Regex pattern = new Regex(@"^\s*([A-Za-z0-9_-]+(\.\w+)*@(\w+\.)+\w{2,5})\s*$");
        if (pattern.IsMatch(PidInputField.text))
        {
            Net.Instance.Send(1017, EmailLoginCallback, param, true);
            loadingGo.SetActive(true);
        }
        else
        {
            _pid = PidInputField.text;
            Net.Instance.Send(1003, LoginCallback, param, true);
            loadingGo.SetActive(true);
        }
        PidInputField.text = string.Empty;
        PasswordInputField.text = string.Empty;
    }

    /// <summary>
    /// Runs when the ten-second Invoke from PingIP is not cancelled in time. StopAllCoroutines ends
    /// PingIP if it is still waiting on the ping, and the CheckNetwork popup replaces the loading
    /// overlay.
    /// </summary>
    public void LoginOverTime()
    {
        loadingGo.SetActive(false);

        StopAllCoroutines();
        Singleton<CheckNetwork>.main.popup.SetActive(true);
    }

    /// <summary>
    /// The server resolves an email login to a username and password; this forwards them unchanged
    /// to action 1003.
    /// </summary>
    void EmailLoginCallback(ActionResult obj)
    {
        ActionParam p = new ActionParam();
        p["Pid"] = obj.Get<string>("Pid");
        p["Password"] = obj.Get<string>("Password");
        Net.Instance.Send(1003, LoginCallback, p, true);
        loadingGo.SetActive(true);
    }

    /// <summary>
    /// The shared end point of every login route, and any reply marks the network as reachable. An
    /// Id of 0 is a failed login. A non-zero Id with Lock 0 cancels the timeout and loads the save
    /// through LoadData. A non-zero Lock clears the stored credentials and reports a wrong
    /// password.
    /// </summary>
    void LoginCallback(ActionResult obj)
    {
        Singleton<CheckNetwork>.main.isNetwork = true;

        _id = obj.Get<int>("Id");
        if (_id != 0)
        {
            if (obj.Get<int>("Lock") == 0)
            {
                // IsRegistered values 1 and 2 take no extra step. Any other value disables the
                // old-password field and copies pwd into oldpwd; UpdatePasswordCallback later
                // re-enables the field and clears oldpwd.
                if (obj.Get<int>("IsRegistered") == 2)
                { 
                }
                else if (obj.Get<int>("IsRegistered") == 1)
                {
                    
                }
                else
                {
                    OldPasswordInputField.interactable = false;
                    PlayerPrefs.SetString("oldpwd", PlayerPrefs.GetString("pwd"));
                }

                // Cancelled only on this branch. The failure branches rely on
                // Tip("NOTICE_WRONG_PASSWORD"), which also cancels the timer.
                CancelInvoke("LoginOverTime");
                //注册加载
                LoadData();
            }
            else
            {
                PlayerPrefs.SetString("pid", string.Empty);
                PlayerPrefs.SetString("pwd", string.Empty);
                Tip("NOTICE_WRONG_PASSWORD");
            }

        }
        else
        {
            // A failed login with a saved password clears the stored pair so the next launch does
            // not retry it. Tip hides the overlay in both branches.
            if (PlayerPrefs.GetString("pwd", string.Empty) != string.Empty)
            {
                PlayerPrefs.SetString("pid", string.Empty);
                PlayerPrefs.SetString("pwd", string.Empty);
                Tip("NOTICE_WRONG_PASSWORD");
            }
            else
            {
                Tip("NOTICE_WRONG_PASSWORD");
                loadingGo.SetActive(false);
            }
            
        }
    }

    /// <summary>
    /// Requests the parents' details (action 1005) with no parameters. The callback fills the four
    /// fields only when Success is non-zero.
    /// </summary>
    public void GetUserInformation()
    {
        ActionParam param = new ActionParam();
        Net.Instance.Send(1005, GetUserInformationCallback, null, true);
        loadingGo.SetActive(true);
    }

    /// <summary>
    /// The overlay is hidden before the check, so a Success of 0 leaves the fields as they were.
    /// </summary>
    void GetUserInformationCallback(ActionResult obj)
    {
        loadingGo.SetActive(false);
        if (obj.Get<int>("Success") != 0)
        {
            FatherInputField.text = obj.Get<string>("FatherName");
            MotherInputField.text = obj.Get<string>("MotherName");
            FatherBirthdayInputField.text = obj.Get<string>("FatherBirthday");
            MotherBirthdayInputField.text = obj.Get<string>("MotherBirthday");
        }
        else
        { 
        
        }
    }

    /// <summary>
    /// Sends the four fields as typed, with no format check on the birthdays. On a non-zero
    /// Success, the callback swaps the info panel back to the settings panel.
    /// </summary>
    public void UpdateUserInformation()
    {
        ActionParam param = new ActionParam();
        param["FatherName"] = FatherInputField.text;
        param["MotherName"] = MotherInputField.text;
        param["FatherBirthday"] = FatherBirthdayInputField.text;
        param["MotherBirthday"] = MotherBirthdayInputField.text;
        Net.Instance.Send(1004, UpdateUserInformationCallback, param, true);
        loadingGo.SetActive(true);
    }

    void UpdateUserInformationCallback(ActionResult obj)
    {
        loadingGo.SetActive(false);
        if (obj.Get<int>("Success") != 0)
        {
            UpdateInfoGameObject.SetActive(false);
            SettingGameObject.SetActive(true);
        }
        else { 
        
        }
    }

    /// <summary>
    /// Sends only when both new-password entries match. On a mismatch nothing is sent and no Tip
    /// appears.
    /// </summary>
    public void UpdatePassword()
    {
        if (NewPasswordInputField.text == NewPasswordInputField2.text)
        {
            ActionParam param = new ActionParam();
            param["OldPassword"] = OldPasswordInputField.text;
            param["NewPassword"] = NewPasswordInputField.text;
            Net.Instance.Send(1006, UpdatePasswordCallback, param, true);
            OldPasswordInputField.text = string.Empty;
            NewPasswordInputField.text = string.Empty;
            loadingGo.SetActive(true);
        }
    }

    /// <summary>
    /// On Success 1, returns to settings and re-enables the old-password field that LoginCallback
    /// may have disabled. It also clears oldpwd and pwd, so the next launch skips the automatic
    /// login in CheckVersionCallback.
    /// </summary>
    void UpdatePasswordCallback(ActionResult obj)
    {
        if (obj.Get<int>("Success") == 1)
        {
            UpdatePasswordGameObject.SetActive(false);
            SettingGameObject.SetActive(true);

            OldPasswordInputField.interactable = true;
            
            PlayerPrefs.SetString("oldpwd", string.Empty);
            PlayerPrefs.SetString("pwd", string.Empty);
            loadingGo.SetActive(false);
        }
        else
        {
            Tip("NOTICE_WRONG_PASSWORD");
        }
    }

    /// <summary>
    /// Sends action 1007 with an empty parameter set; LogoutCallback does the local cleanup.
    /// </summary>
    public void Logout()
    {
        ActionParam param = new ActionParam();
        Net.Instance.Send(1007, LogoutCallback, param, true);
    }

    /// <summary>
    /// Any non-null reply clears the saved password, loads the Login scene and destroys this
    /// object, which DontDestroyOnLoad would otherwise carry into that scene. The saved pid is
    /// kept.
    /// </summary>
    void LogoutCallback(ActionResult obj)
    {
        if (obj != null)
        {
            PlayerPrefs.SetString("pwd", string.Empty);
            SceneManager.LoadScene("Login");
            loadingGo.SetActive(false);
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Sends the typed address (action 1008) and clears the field. CheckEmail reads the same field,
    /// so the address must be entered there again along with the code.
    /// </summary>
    public void SendEmail()
    {
        ActionParam param = new ActionParam();
        param["Email"] = EmailInputField.text;
        Net.Instance.Send(1008, SendEmailCallback, param, true);
        EmailInputField.text = string.Empty;
        loadingGo.SetActive(true);
    }

    void SendEmailCallback(ActionResult obj)
    {
        loadingGo.SetActive(false);
        if (obj != null)
        {
            
        }
    }

    /// <summary>
    /// Sends the address with the code from YzmInputField (action 1009). On Success 1, the callback
    /// closes the email panel and shows settings.
    /// </summary>
    public void CheckEmail()
    {
        ActionParam param = new ActionParam();
        param["Email"] = EmailInputField.text;
        param["Yzm"] = YzmInputField.text;
        Net.Instance.Send(1009, CheckEmailCallback, param, true);
        loadingGo.SetActive(true);
        EmailInputField.text = string.Empty;
        YzmInputField.text = string.Empty;
    }

    void CheckEmailCallback(ActionResult obj)
    {
        loadingGo.SetActive(false);
        if (obj.Get<int>("Success") == 1)
        {
            UpdateEmailGameObject.SetActive(false);
            SettingGameObject.SetActive(true);
        }
        else {
            
        }
    }

    /// <summary>
    /// Records the type, then sends a request (action 1013) only for type 4, using the device's
    /// SystemInfo.deviceUniqueIdentifier as the id. Other types only update _thirdPartyType here.
    /// </summary>
    public void BindingThirdParty(int type)
    {
        _thirdPartyType = type;
        ActionParam param = new ActionParam();
        param["ThirdPartyType"] = _thirdPartyType;
        if (_thirdPartyType == 4)
        {
            param["ThirdPartyId"] = SystemInfo.deviceUniqueIdentifier;
            Net.Instance.Send(1013, BindingThirdPartyCallback, param, true);
            loadingGo.SetActive(true);
        }
        else
        {
        }
    }

    /// <summary>
    /// Bind and unbind replies both refresh the buttons through CheckAuth rather than editing them
    /// directly.
    /// </summary>
    void BindingThirdPartyCallback(ActionResult obj)
    {
        if (obj != null)
        {
            CheckAuth();
        }
    }

    /// <summary>
    /// Removes the device binding (action 1016); the reply refreshes the buttons through CheckAuth.
    /// </summary>
    public void CancelBindingDeviceId()
    {
        Net.Instance.Send(1016, CancelBindingDeviceIdCallback, null, true);
        loadingGo.SetActive(true);
    }

    void CancelBindingDeviceIdCallback(ActionResult obj)
    {
        if (obj != null)
        {
            CheckAuth();
        }
    }

    /// <summary>
    /// Asks the server (action 1018) which account types are bound; CheckAuthCallback rebuilds all
    /// five buttons from the reply.
    /// </summary>
    public void CheckAuth()
    {
        Net.Instance.Send(1018, CheckAuthCallback, null, true);
        loadingGo.SetActive(true);
    }

    /// <summary>
    /// For each flag, 0 shows the bind label and wires the button to BindingThirdParty with its own
    /// index; any other value turns it green with no action. The Device button is different: when
    /// bound it gets a cancel label wired to CancelBindingDeviceId, and when unbound it is reset to
    /// white. RemoveAllListeners runs before each AddListener so repeated refreshes do not stack
    /// handlers; it leaves inspector-set listeners untouched.
    /// </summary>
    void CheckAuthCallback(ActionResult obj)
    {
        loadingGo.SetActive(false);
        if (obj.Get<int>("GooglePlus") == 0)
        {
            AuthButton[0].GetComponentInChildren<Text>().text = "点击授权";
            AuthButton[0].onClick.RemoveAllListeners();
            AuthButton[0].onClick.AddListener(() => {BindingThirdParty(0);});
        }
        else
        {
            AuthButton[0].GetComponentInChildren<Text>().text = "已授权";
            AuthButton[0].onClick.RemoveAllListeners();
            AuthButton[0].image.color = Color.green;
        }

        if (obj.Get<int>("Facebook") == 0)
        {
            AuthButton[1].GetComponentInChildren<Text>().text = "点击授权";
            AuthButton[1].onClick.RemoveAllListeners();
            AuthButton[1].onClick.AddListener(() => { BindingThirdParty(1); });
        }
        else
        {
            AuthButton[1].GetComponentInChildren<Text>().text = "已授权";
            AuthButton[1].onClick.RemoveAllListeners();
            AuthButton[1].image.color = Color.green;
        }

        if (obj.Get<int>("Wechat") == 0)
        {
            AuthButton[2].GetComponentInChildren<Text>().text = "点击授权";
            AuthButton[2].onClick.RemoveAllListeners();
            AuthButton[2].onClick.AddListener(() => { BindingThirdParty(2); });
        }
        else
        {
            AuthButton[2].GetComponentInChildren<Text>().text = "已授权";
            AuthButton[2].onClick.RemoveAllListeners();
            AuthButton[2].image.color = Color.green;
        }

        if (obj.Get<int>("QQ") == 0)
        {
            AuthButton[3].GetComponentInChildren<Text>().text = "点击授权";
            AuthButton[3].onClick.RemoveAllListeners();
            AuthButton[3].onClick.AddListener(() => { BindingThirdParty(3); });
        }
        else
        {
            AuthButton[3].GetComponentInChildren<Text>().text = "已授权";
            AuthButton[3].onClick.RemoveAllListeners();
            AuthButton[3].image.color = Color.green;
        }

        if (obj.Get<int>("Device") == 0)
        {
            AuthButton[4].GetComponentInChildren<Text>().text = "点击授权";
            AuthButton[4].onClick.RemoveAllListeners();
            AuthButton[4].onClick.AddListener(() => { BindingThirdParty(4); });
            AuthButton[4].image.color = Color.white;
        }
        else
        {
            AuthButton[4].GetComponentInChildren<Text>().text = "点击取消授权";
            AuthButton[4].onClick.RemoveAllListeners();
            AuthButton[4].image.color = Color.green;
            AuthButton[4].onClick.AddListener(() => { CancelBindingDeviceId(); });
        }
    }

    /// <summary>
    /// Copies the whole GameSave into one request (action 1021). Scalars go as they are. Each array
    /// or list becomes a comma-joined string, built by appending value plus comma and then removing
    /// the last character, so [3, 0, 1] becomes "3,0,1". The keys match the ones LoadDataCallback
    /// splits, so a new saved array must be added in both methods.
    /// </summary>
    public void SaveData()
    {
        ActionParam param = new ActionParam();

        param["UserName"] = Singleton<GameSave>.main.userName;
        param["UserIcon"] = Singleton<GameSave>.main.userIcon;
        param["Gold"] = Singleton<GameSave>.main.gold;
        param["Diamonds"] = Singleton<GameSave>.main.diamonds;
        param["FreeChestCurrentScore"] = Singleton<GameSave>.main.freeChestCurrentScore;
        param["FreeGoldChestTimer"] = Singleton<GameSave>.main.freeGoldChestTimer;
        param["FreeDiamondChestTimer"] = Singleton<GameSave>.main.freeDiamondChestTimer;
        param["FreeScoreChestWaveNb"] = Singleton<GameSave>.main.freeScoreChestWaveNb;
        param["HighScore"] = Singleton<GameSave>.main.highScore;
        string text = string.Empty;
        for (int i = 0; i < Singleton<GameSave>.main.itemsPurchase.Length; ++i)
        {
            text += Singleton<GameSave>.main.itemsPurchase[i] + ",";
        }
        param["ItemsPurchase"] = text.Remove(text.Length - 1);
        text = string.Empty;
        for (int i = 0; i < Singleton<GameSave>.main.skillsLevel.Length; ++i)
        {
            text += Singleton<GameSave>.main.skillsLevel[i] + ",";
        }
        param["SkillsLevel"] = text.Remove(text.Length - 1);
        param["AnimalSkinEquipped"] = Singleton<GameSave>.main.animalSkinEquipped;
        text = string.Empty;
        for (int i = 0; i < Singleton<GameSave>.main.animalSkinUnlocked.Length; ++i)
        {
            text += Singleton<GameSave>.main.animalSkinUnlocked[i] + ",";
        }
        param["AnimalSkinUnlocked"] = text.Remove(text.Length - 1);
        param["BallSkinEquipped"] = Singleton<GameSave>.main.ballSkinEquipped;
        text = string.Empty;
        for (int i = 0; i < Singleton<GameSave>.main.ballSkinUnlocked.Length; ++i)
        {
            text += Singleton<GameSave>.main.ballSkinUnlocked[i] + ",";
        }
        param["BallSkinUnlocked"] = text.Remove(text.Length - 1);
        text = string.Empty;
        for (int i = 0; i < Singleton<GameSave>.main.shardsNumber.Length; ++i)
        {
            text += Singleton<GameSave>.main.shardsNumber[i] + ",";
        }
        param["ShardsNumber"] = text.Remove(text.Length - 1);
        text = string.Empty;
        for (int i = 0; i < Singleton<GameSave>.main.shardsState.Length; ++i)
        {
            text += Singleton<GameSave>.main.shardsState[i] + ",";
        }
        param["ShardsState"] = text.Remove(text.Length - 1);
        text = string.Empty;
        for (int i = 0; i < Singleton<GameSave>.main.unlockHeadIcon.Count; ++i)
        {
            text += Singleton<GameSave>.main.unlockHeadIcon[i] + ",";
        }
        param["UnlockHeadIcon"] = text.Remove(text.Length - 1);
        text = string.Empty;
        for (int i = 0; i < Singleton<GameSave>.main.animalsKillCount.Length; ++i)
        {
            text += Singleton<GameSave>.main.animalsKillCount[i] + ",";
        }
        param["AnimalsKillCount"] = text.Remove(text.Length - 1);
        param["FreeDiamondsTimer"] = Singleton<GameSave>.main.freeDiamondsTimer;
        param["FreeDiamondsNumber"] = Singleton<GameSave>.main.freeDiamondsNumber;
        text = string.Empty;
        for (int i = 0; i < Singleton<GameSave>.main.buyDiamondsCount.Length; ++i)
        {
            text += Singleton<GameSave>.main.buyDiamondsCount[i] + ",";
        }
        param["BuyDiamondsCount"] = text.Remove(text.Length - 1);
        text = string.Empty;
        for (int i = 0; i < Singleton<GameSave>.main.questProgress.Length; ++i)
        {
            text += Singleton<GameSave>.main.questProgress[i] + ",";
        }
        param["QuestProgress"] = text.Remove(text.Length - 1);
        text = string.Empty;
        for (int i = 0; i < Singleton<GameSave>.main.questState.Length; ++i)
        {
            text += Singleton<GameSave>.main.questState[i] + ",";
        }
        param["QuestState"] = text.Remove(text.Length - 1);

        param["VIPLevel"] = Singleton<GameSave>.main.VIPLevel;
        param["VIPDiamonds"] = Singleton<GameSave>.main.VIPDiamonds;
        text = string.Empty;
        for (int i = 0; i < Singleton<GameSave>.main.VIPHadReward.Length; ++i)
        {
            text += Singleton<GameSave>.main.VIPHadReward[i] + ",";

        }
        param["VIPHadReward"] = text.Remove(text.Length - 1);

        // Sends the LoginId that LoadDataCallback has just incremented; the next login compares
        // against this value.
        param["LoginId"] = PlayerPrefs.GetInt("LoginId", 0);

        Net.Instance.Send(1021, SaveDataCallback, param, true);
    }

    void SaveDataCallback(ActionResult obj)
    {
        if (obj.Get<int>("Success") == 1)
        {
        }
    }

    /// <summary>
    /// Called from LoginCallback once the timeout is cancelled; the reply arrives in
    /// LoadDataCallback.
    /// </summary>
    public void LoadData()
    {
        Net.Instance.Send(1022, LoadDataCallback, null, true);
    }

    /// <summary>
    /// Rebuilds GameSave from the server reply. Most arrays are sized from the local tables in
    /// Data, not from the reply, so missing trailing values become 0 and extra values are ignored.
    /// Example: with 5 props and "1,0,2" from the server, itemsPurchase becomes [1, 0, 2, 0, 0].
    /// </summary>
    void LoadDataCallback(ActionResult obj)
    {
        Singleton<GameSave>.main.isRegistered = obj.Get<int>("IsRegistered");
        Singleton<GameSave>.main.userName = obj.Get<string>("UserName");
        Singleton<GameSave>.main.userIcon = obj.Get<int>("UserIcon");
        PlayerPrefs.SetInt("UserIcon", obj.Get<int>("UserIcon"));
        Singleton<GameSave>.main.gold = obj.Get<int>("Gold");
        Singleton<GameSave>.main.diamonds = obj.Get<int>("Diamonds");
        Singleton<GameSave>.main.freeChestCurrentScore = obj.Get<int>("FreeChestCurrentScore");
        Singleton<GameSave>.main.freeGoldChestTimer = obj.Get<string>("FreeGoldChestTimer");
        Singleton<GameSave>.main.freeDiamondChestTimer = obj.Get<string>("FreeDiamondChestTimer");
        Singleton<GameSave>.main.freeScoreChestWaveNb = obj.Get<int>("FreeScoreChestWaveNb");
        Singleton<GameSave>.main.highScore = obj.Get<int>("HighScore");

        string[] values = obj.Get<string>("ItemsPurchase").Split(',');
        Singleton<GameSave>.main.itemsPurchase = new int[Singleton<Data>.main.propsList.Count];
        for (int i = 0; i < Singleton<Data>.main.propsList.Count; ++i)
        {
            if (i >= values.Length)//用于更新版本时调用新道具
            {
                Singleton<GameSave>.main.itemsPurchase[i] = 0;
            }
            else
            {
                Singleton<GameSave>.main.itemsPurchase[i] = int.Parse(values[i]);
            }
        }

        values = obj.Get<string>("SkillsLevel").Split(',');
        // Skill levels, the icon and both equipped skins are also mirrored into PlayerPrefs
        // alongside GameSave.
        PlayerPrefs.SetString("SkillsLevel", obj.Get<string>("SkillsLevel"));
        Singleton<GameSave>.main.skillsLevel = new int[Singleton<Data>.main.skillsList.Count];
        for (int i = 0; i < Singleton<GameSave>.main.skillsLevel.Length; ++i)
        {
            // A skill at level 0 whose first shardNbs entry is 0 starts at level 1. Example:
            // server "0,3" with shardNbs[0] values of 0 and 5 gives levels [1, 3].
            Singleton<GameSave>.main.skillsLevel[i] = i < values.Length ? int.Parse(values[i]) : 0;
            if (Singleton<GameSave>.main.skillsLevel[i] == 0 && Singleton<Data>.main.skillsList[i].shardNbs[0] == 0)
            {
                Singleton<GameSave>.main.skillsLevel[i] = 1;
            }
        }

        Singleton<GameSave>.main.animalSkinEquipped = obj.Get<int>("AnimalSkinEquipped");
        PlayerPrefs.SetInt("AnimalSkinEquipped", obj.Get<int>("AnimalSkinEquipped"));
        // Sized by the number of ANIMAL_SKINS enum members, so adding a member lengthens the array
        // and the new slot is padded with 0.
        Singleton<GameSave>.main.animalSkinUnlocked = new int[Enum.GetValues(typeof(ANIMAL_SKINS)).Length];

        values = obj.Get<string>("AnimalSkinUnlocked").Split(',');
        for (int i = 0; i < Singleton<GameSave>.main.animalSkinUnlocked.Length; ++i)
        {
            if (i >= values.Length)//用于更新版本时调用新皮肤
            {
                Singleton<GameSave>.main.animalSkinUnlocked[i] = 0;
            }
            else
            {
                Singleton<GameSave>.main.animalSkinUnlocked[i] = int.Parse(values[i]);
            }
        }

        Singleton<GameSave>.main.ballSkinEquipped = obj.Get<int>("BallSkinEquipped");
        PlayerPrefs.SetInt("BallSkinEquipped", obj.Get<int>("BallSkinEquipped"));
        // Same sizing rule, using the BALL_SKINS enum members.
        Singleton<GameSave>.main.ballSkinUnlocked = new int[Enum.GetValues(typeof(BALL_SKINS)).Length];

        values = obj.Get<string>("BallSkinUnlocked").Split(',');
        for (int i = 0; i < Singleton<GameSave>.main.ballSkinUnlocked.Length; ++i)
        {
            if (i >= values.Length)//用于更新版本时调用新皮肤
            {
                Singleton<GameSave>.main.ballSkinUnlocked[i] = 0;
            }
            else
            {
                Singleton<GameSave>.main.ballSkinUnlocked[i] = int.Parse(values[i]);
            }
        }
        Singleton<GameSave>.main.shardsNumber = new int[Singleton<Data>.main.shardsList.Count];

        values = obj.Get<string>("ShardsNumber").Split(',');
        for (int i = 0; i < Singleton<Data>.main.shardsList.Count; ++i)
        {
            if (i >= values.Length)
            {
                Singleton<GameSave>.main.shardsNumber[i] = 0;
            }
            else
            {
                Singleton<GameSave>.main.shardsNumber[i] = int.Parse(values[i]);
            }
        }

        Singleton<GameSave>.main.shardsState = new int[Singleton<Data>.main.shardsList.Count];

        values = obj.Get<string>("ShardsState").Split(',');
        for (int i = 0; i < Singleton<Data>.main.shardsList.Count; ++i)
        {
            if (i >= values.Length)
            {
                Singleton<GameSave>.main.shardsState[i] = 0;
            }
            else
            {
                Singleton<GameSave>.main.shardsState[i] = int.Parse(values[i]);
            }
        }

        // Built as a list with one entry per Data.headIcon item, padded with 0 like the arrays.
        Singleton<GameSave>.main.unlockHeadIcon = new List<int>();
        values = obj.Get<string>("UnlockHeadIcon").Split(',');
        for (int i = 0; i < Singleton<Data>.main.headIcon.Count; ++i)
        {
            if (i >= values.Length)
            {
                Singleton<GameSave>.main.unlockHeadIcon.Add(0);
            }
            else
            {
                Singleton<GameSave>.main.unlockHeadIcon.Add(int.Parse(values[i]));
            }
        }

        values = obj.Get<string>("AnimalsKillCount").Split(',');
        Singleton<GameSave>.main.animalsKillCount = new int[Singleton<Data>.main.enemyInfos.Count];
        for (int i = 0; i < Singleton<GameSave>.main.animalsKillCount.Length; ++i)
        {
            if (i >= values.Length)
            {
                Singleton<GameSave>.main.animalsKillCount[i] = 0;
            }
            else
            {
                Singleton<GameSave>.main.animalsKillCount[i] = int.Parse(values[i]);
            }
        }

        Singleton<GameSave>.main.freeDiamondsTimer = obj.Get<string>("FreeDiamondsTimer");
        Singleton<GameSave>.main.freeDiamondsNumber = obj.Get<int>("FreeDiamondsNumber");

        values = obj.Get<string>("BuyDiamondsCount").Split(',');
        // Unlike most arrays, this one takes its length from the reply, so every element is parsed
        // and none is padded.
        Singleton<GameSave>.main.buyDiamondsCount = new int[values.Length];
        for (int i = 0; i < Singleton<GameSave>.main.buyDiamondsCount.Length; ++i)
        {
            Singleton<GameSave>.main.buyDiamondsCount[i] = int.Parse(values[i]);
        }

        values = obj.Get<string>("QuestProgress").Split(',');
        Singleton<GameSave>.main.questProgress = new int[Singleton<Data>.main.quests.Count];
        for (int i = 0; i < Singleton<GameSave>.main.questProgress.Length; ++i)
        {
            if (i >= values.Length)
            {
                Singleton<GameSave>.main.questProgress[i] = 0;
            }
            else
            {
                Singleton<GameSave>.main.questProgress[i] = int.Parse(values[i]);
            }
        }

        values = obj.Get<string>("QuestState").Split(',');
        Singleton<GameSave>.main.questState = new int[Singleton<Data>.main.quests.Count];
        for (int i = 0; i < Singleton<GameSave>.main.questState.Length; ++i)
        {
            if (i >= values.Length)
            {
                Singleton<GameSave>.main.questState[i] = 0;
            }
            else
            {
                Singleton<GameSave>.main.questState[i] = int.Parse(values[i]);
            }
        }

        Singleton<GameSave>.main.VIPLevel = obj.Get<int>("VIPLevel");
        Singleton<GameSave>.main.VIPDiamonds = obj.Get<int>("VIPDiamonds");
        values = obj.Get<string>("VIPHadReward").Split(',');
        // Also sized from the reply, like BuyDiamondsCount.
        Singleton<GameSave>.main.VIPHadReward = new int[values.Length];
        for (int i = 0; i < Singleton<GameSave>.main.VIPHadReward.Length; i++)
        {
            if (i >= values.Length)
            {
                Singleton<GameSave>.main.VIPHadReward[i] = 0;
            }
            else
            {
                Singleton<GameSave>.main.VIPHadReward[i] = int.Parse(values[i]);
            }
        }

        int id = PlayerPrefs.GetInt("LoginId", 0);
        // Offline progress is merged only when the local LoginId equals the server's. The higher
        // high score is kept, and OfflineGold is added and then reset to 0. Example: local 7 and
        // server 7 merge; local 6 and server 7 leave OfflineGold stored as it is.
        if (id == obj.Get<int>("LoginId"))
        {
            if (Singleton<GameSave>.main.highScore < PlayerPrefs.GetInt("OfflineHighScore", 0))
            { 
                Singleton<GameSave>.main.highScore = PlayerPrefs.GetInt("OfflineHighScore", 0);
            }
            Singleton<GameSave>.main.gold += PlayerPrefs.GetInt("OfflineGold");
            PlayerPrefs.SetInt("OfflineGold", 0);
        }

        // From here on, OnApplicationFocus also pushes the save to the server.
        Singleton<GameSave>.main.isOnline = true;

        // The counter rises on every successful load: 7 becomes 8, and SaveData sends 8, so the
        // next login can compare the two values.
        id++;
        PlayerPrefs.SetInt("LoginId", id);

        // Writes the merged state back at once, so the added gold and kept high score reach the
        // server along with the new LoginId.
        SaveData();

        loadingGo.SetActive(false);

        //新手引导
        if (Singleton<GameSave>.main.animalsKillCount[1] == 0)
        {
            // A player whose animalsKillCount entry at index 1 is 0 counts as new: both guide
            // flags are set and a popup opens, the fast-login tip after a device login or the
            // guide prompt otherwise. Reading index 1 requires Data.enemyInfos to have at least
            // two entries.
            GameGrobal.isGuide = true;
            GameGrobal.guideReward = true;
            if (_isFastLogin)
            {
                fastLoginTipGo.SetActive(true);
            }
            else
            {
                _guide.SetActive(true);
            }
        }
        else {
            // Returning players skip the guide: the login panels are hidden and the Loading scene
            // loads directly.
            BgGameObject.SetActive(false);
            MainGameObject.SetActive(false);
            LoginGameObject.SetActive(false);
            RegisterGameObject.SetActive(false);
            SceneManager.LoadScene("Loading");
        }
        
    }

    /// <summary>
    /// Plays the button sound, then applies Register's checks in the same order to the bind fields.
    /// It then asks the server (action 1023) whether the username can be used. The fields stay
    /// filled because BindCallback sends them again.
    /// </summary>
    public void Bind()
    {
        Singleton<SoundManager>.main.Button();

        //判空
        if (BindPidInputField.text == string.Empty || BindPasswordInputField.text == string.Empty)
        {
            Tip("NOTICE_CANT_BE_EMPTY");
            return;
        }

        //限制非法
        if (BindPidInputField.text.Length > 10 || BindPidInputField.text.Length < 6)
        {
            Tip("NOTICE_WRONG_FORMAT");
            BindPidInputField.text = string.Empty;
            return;
        }

        Regex reg = new Regex("[^A-Za-z0-9]");
        if (reg.IsMatch(BindPidInputField.text))
        {
            Tip("NOTICE_CANT_INCLUDE_SPECIALCHAR");
            BindPidInputField.text = string.Empty;
            return;
        }

        if (BindPasswordInputField.text.Length > 20 || BindPasswordInputField.text.Length < 6)
        {
            Tip("NOTICE_WRONG_FORMAT");
            BindPasswordInputField.text = string.Empty;
            BindConfirmPasswordInputField.text = string.Empty;
            return;
        }

        //两次密码不一样
        if (BindPasswordInputField.text == BindConfirmPasswordInputField.text)
        {
            //判断账户
            ActionParam param = new ActionParam();
            param["Pid"] = BindPidInputField.text;
            param["Password"] = BindPasswordInputField.text;
            Net.Instance.Send(1023, BindCallback, param, true);
            loadingGo.SetActive(true);
        }
        else
        {
            Tip("NOTICE_PASSWORD_DIFFERENT");
            BindPasswordInputField.text = string.Empty;
            BindConfirmPasswordInputField.text = string.Empty;
        }
    }

    public void BindCancel()
    {
        Singleton<SoundManager>.main.Button();
    }

    /// <summary>
    /// Success 1 sends the same username and password as action 1024, handled by BindCallback2. Any
    /// other value reports the name as taken and keeps the fields for editing.
    /// </summary>
    void BindCallback(ActionResult obj)
    {
        if (obj.Get<int>("Success") == 1)
        {
            //绑定
            ActionParam p = new ActionParam();
            p["Pid"] = BindPidInputField.text;
            p["Password"] = BindPasswordInputField.text;
            Net.Instance.Send(1024, BindCallback2, p, true);
        }
        else
        {
            Tip("NOTICE_USERNAME_ALREADY_USED");
        }
    }

    /// <summary>
    /// Shows the BIND_Y tip for any reply, closes the bind panel, and swaps the MainSetting bind
    /// button for the exit button.
    /// </summary>
    void BindCallback2(ActionResult obj)
    {
        Tip("BIND_Y");
        BindGameObject.SetActive(false);
        Singleton<MainSetting>.main.bindButtonGo.SetActive(false);
        Singleton<MainSetting>.main.exitButtonGo.SetActive(true);
    }


    /// <summary>
    /// While both guide flags from LoadDataCallback are set, the saved credentials are wiped;
    /// Guide(false) clears both flags. After a successful load, isOnline makes each call also push
    /// the full save through SaveData.
    /// </summary>
    public void OnApplicationFocus()
    {
        if (GameGrobal.isGuide && GameGrobal.guideReward)
        {
            PlayerPrefs.SetString("pid", string.Empty);
            PlayerPrefs.SetString("pwd", string.Empty);
        }
        if (Singleton<GameSave>.main.isOnline)
            SaveData();
    }

    /// <summary>
    /// Every call hides the overlay and plays the popup sound. The wrong-password key also clears
    /// the saved credentials and cancels LoginOverTime, which is how failed logins end the timeout.
    /// Two literal server messages only mark the network as down, with no popup. Any other text is
    /// treated as a Localization key.
    /// </summary>
    public void Tip(string text)
    {
        loadingGo.SetActive(false);
        Singleton<SoundManager>.main.PlaySound(PlaySoundType.Popup);
        if (text == "NOTICE_WRONG_PASSWORD")
        {
            tipGo.SetActive(true);
            tipTitle.text = Localization.Get("NOTICE");
            tipText.text = Localization.Get(text);
            PlayerPrefs.SetString("pid", string.Empty);
            PlayerPrefs.SetString("pwd", string.Empty);
            CancelInvoke("LoginOverTime");
        }
        else if (text == "服务器繁忙" || text == "您的账号未登录或已过期")
        {
            Singleton<CheckNetwork>.main.isNetwork = false;
        }
        else
        {
            tipGo.SetActive(true);
            tipTitle.text = Localization.Get("NOTICE");
            tipText.text = Localization.Get(text);
        }
    }

    /// <summary>
    /// Opens the store page through the iOS itms-apps URL scheme.
    /// </summary>
    public void OpenAppStore()
    {
        Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
    }

    /// <summary>
    /// Hides the login panels and leaves this scene. Passing true starts the guide: it sets
    /// GameSave.loadScene to "Guide" and loads "Loading2" asynchronously with activation allowed.
    /// Passing false skips the guide and loads "Loading".
    /// </summary>
    public void Guide(bool guide)
    {
        BgGameObject.SetActive(false);
        MainGameObject.SetActive(false);
        LoginGameObject.SetActive(false);
        RegisterGameObject.SetActive(false);
        if(guide == true)
        {
            GameGrobal.isGuide = true;
            Singleton<GameSave>.main.loadScene = "Guide";
            SceneManager.LoadSceneAsync("Loading2").allowSceneActivation = true;
        }
        else
        {
            // Raising index 1 means the next LoadDataCallback sees a non-zero count, once SaveData
            // has sent it, so the guide prompt is not offered again. Clearing guideReward also
            // stops OnApplicationFocus from wiping the credentials.
            Singleton<GameSave>.main.animalsKillCount[1]++;
            GameGrobal.isGuide = false;
            GameGrobal.guideReward = false;
            SceneManager.LoadScene("Loading");
        }

    }
}
