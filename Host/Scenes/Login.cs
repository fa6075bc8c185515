// The scenes of the way in: "Login" (the persistent singletons and UserManager's panels), "Loading" (the bundle
// download) and "Loading2" (loads GameSave.loadScene).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Pairs each of the three way-in scenes with the builder that lays it out. The builders
        /// share nothing but the LoginKit helpers below.
        /// </summary>
        static partial void RegisterLogin()
        {
            Kit.Scene("Login", BuildLogin);
            Kit.Scene("Loading", BuildLoading);
            Kit.Scene("Loading2", BuildLoading2);
        }

        // Made in the order their Awake must run: Data sets Localization's language, which the others' Awake read.
        private static void BuildLogin()
        {
            // The "MainCamera" tag is what Unity's Camera.main looks up, so this camera is the one
            // that Camera.main returns.
            Kit.Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";

            // Data is built before anything else, and DataTables.Load fills it from
            // EngineHost.DataPath before SetVipLevels adds its rows.
            GameObject dataGo = Kit.Make("Data", null);
            Data data = dataGo.AddComponent<Data>();
            DataTables.Load(data, EngineHost.DataPath);
            // SetVipLevels only appends to vipLevelInfo, so its six rows land after anything the
            // load put there. Running it twice would add them twice. Main's VIP panel later sizes
            // its level marks from this list's count.
            SetVipLevels(data);
            // VersionSettings shares Data's object rather than having one of its own.
            dataGo.AddComponent<VersionSettings>();

            // GameSave keeps no object of its own: it lives on GrobalData's, which survives every scene load.
            Kit.Make("GrobalData", null, typeof(GameSave), typeof(GrobalData));

            // These three come after Data and GrobalData so that their Awake can read what those
            // set. UserManager is last; its update popup's offline button reaches CheckNetwork
            // through Singleton<CheckNetwork>.main, which is made just before it.
            BuildSoundManager();
            BuildCheckNetwork();
            BuildUserManager();
        }

        // VIP levels (Data.vipLevelInfo has no loader): diamonds bought to reach the level from the one before,
        // then the chest and prop price factors and the gold given on reaching it.
        private static readonly int[] vipNeed = { 0, 100, 500, 1000, 3000, 6000 };
        /// <summary>
        /// The three arrays are read by the same index, and vipNeed's length drives the loop, so
        /// vipDiscount and vipCoin need at least as many entries. For example, level 2 costs 500
        /// diamonds over level 1, prices everything at 0.9, and gives 1000 gold.
        /// </summary>
        private static readonly float[] vipDiscount = { 1f, 0.95f, 0.9f, 0.85f, 0.8f, 0.75f };
        private static readonly int[] vipCoin = { 0, 500, 1000, 2000, 5000, 10000 };

        /// <summary>
        /// Each level gets one row, and the same discount factor goes to the score chest, props,
        /// bought chests and revives.
        /// </summary>
        private static void SetVipLevels(Data data)
        {
            for (int i = 0; i < vipNeed.Length; i++)
            {
                // The label color keeps red at 1 and lowers green by 0.04 and blue by 0.2 per
                // level. Level 0 is white (1, 1, 1), and level 5 is (1, 0.8, 0), so higher levels
                // shade from white toward orange.
                data.vipLevelInfo.Add(new VIPLevelInfo
                {
                    levelNeedDiamons = vipNeed[i],
                    scoreChestDiscount = vipDiscount[i],
                    propDiscount = vipDiscount[i],
                    buyChestDiscount = vipDiscount[i],
                    reviveDiscount = vipDiscount[i],
                    givingCoin = vipCoin[i],
                    levelDisplayLabelColor = new Color(1f, 1f - 0.04f * i, 1f - 0.2f * i),
                });
            }
        }

        /// <summary>
        /// The music sources and the two pools of effect and button sources all sit under the
        /// SoundManager's own object.
        /// </summary>
        private static void BuildSoundManager()
        {
            SoundManager sound = Kit.Add<SoundManager>("SoundManager", null);
            Transform t = sound.transform;
            // Both music clips come from Kit.BlankClip with a length of 60. The BGM source starts
            // on the main-menu clip and loops it.
            sound.mainSound = Kit.BlankClip("MainBGM", 60f);
            sound.battleSound = Kit.BlankClip("BattleBGM", 60f);
            sound.bgmAudioSource = Kit.Add<AudioSource>("BGM", t);
            sound.bgmAudioSource.clip = sound.mainSound;
            sound.bgmAudioSource.loop = true;
            // The cover source gets no clip here.
            sound.coverAudioSource = Kit.Add<AudioSource>("Cover", t);
            // Eight effect sources and three button sources are components on a single object
            // each. SoundManager is handed only that object's transform.
            sound.effectAudioSourcePanel = Kit.Make("EffectAudioSources", t, Sources(8)).transform;
            sound.buttonAudioSourcePanel = Kit.Make("ButtonAudioSources", t, Sources(3)).transform;
        }

        /// <summary>
        /// Builds an array of count entries that are all typeof(AudioSource); a count of 0 gives an
        /// empty array. Kit.Make gets one component of that type per entry.
        /// </summary>
        private static Type[] Sources(int count)
        {
            Type[] types = new Type[count];
            for (int i = 0; i < count; i++)
            {
                types[i] = typeof(AudioSource);
            }
            return types;
        }

        private static void BuildCheckNetwork()
        {
            // The CheckNetwork object is a root object of its own, and its popup is a hidden child
            // panel.
            CheckNetwork check = Kit.Make("CheckNetwork", null, typeof(RectTransform), typeof(CheckNetwork)).GetComponent<CheckNetwork>();
            // The popup starts inactive and is shown only when CheckNetwork turns it on.
            Transform popup = LoginKit.Panel("NoNetworkPopup", check.transform, false);
            check.popup = popup.gameObject;
            check.titleText = Kit.Label("NoNetworkTitle", popup, "");
            check.tipText = Kit.Label("NoNetworkTip", popup, "");
            // LoginKit.Button writes each button's label into CheckNetwork's text fields through
            // its out parameter. The two buttons keep their GameObjects, not their Button
            // components.
            check.button1 = LoginKit.Button("QuitButton", popup, out check.buttonText, check.Quit).gameObject;
            // The offline button also closes the popup (nothing in the code hides it once play is offline).
            check.button2 = LoginKit.Button("OfflineButton", popup, out check.buttonText2, () => { check.Button(); popup.gameObject.SetActive(false); check.OffLineMode(); }).gameObject;
        }

        private static void BuildUserManager()
        {
            // UserManager's root holds every login and account panel as a child. The panels hand
            // control to each other through LoginKit.Swap or SetActive.
            UserManager um = Kit.Make("UserManager", null, typeof(RectTransform), typeof(UserManager)).GetComponent<UserManager>();
            Transform root = um.transform;
            // Takes the labels of buttons that UserManager keeps no text field for.
            Text unused;

            // The backdrop is active from the start and also parents the retail-id form and the
            // guide offers.
            um.BgGameObject = LoginKit.Panel("Bg", root, true).gameObject;

            // The first screen: login/register, or play as a guest.
            Transform main = LoginKit.Panel("MainPanel", root, true);
            um.MainGameObject = main.gameObject;
            // Opening login hides the first screen and shows LoginPanel through Swap.
            LoginKit.Button("LoginRegisterButton", main, out um.mainLoginLabel, () => LoginKit.Swap(um.MainGameObject, um.LoginGameObject));
            // The fast-login button's object is kept so that UserManager can show or hide it. Its
            // click runs DeviceRegister.
            um.FastLoginButtonGameObject = LoginKit.Button("FastLoginButton", main, out unused, um.DeviceRegister).gameObject;
            // Sign in with the platform the inspector sets (_thirdPartyType): the sign-in service hands its id to ThirdPartyLogin.
            LoginKit.Button("ThirdPartyLoginButton", main, out unused, () =>
            {
                // AuthLogin runs with the same _thirdPartyType before the sign-in service is
                // asked.
                um.AuthLogin(um._thirdPartyType);
                SignIn.SignInService.SignIn(um._thirdPartyType, um.gameObject, "ThirdPartyLogin");
            });

            // Every panel from here on starts hidden and is reached only through Swap or the
            // listeners below.
            Transform login = LoginKit.Panel("LoginPanel", root, false);
            um.LoginGameObject = login.gameObject;
            um.loginTitleLabel = Kit.Label("LoginTitle", login, "");
            um.loginUsernameLabel = Kit.Label("LoginUsernameLabel", login, "");
            um.loginPasswordLabel = Kit.Label("LoginPasswordLabel", login, "");
            // The login form's id and password fields. UserManager.Login reads them through these
            // references.
            um.PidInputField = LoginKit.Input("PidInputField", login);
            um.PasswordInputField = LoginKit.Input("PasswordInputField", login);
            LoginKit.Button("LoginButton", login, out um.loginButtonLabel, um.Login);
            // Back returns to the first screen, and "new account" moves sideways to RegisterPanel.
            LoginKit.Button("LoginBackButton", login, out um.loginBackLabel, () => LoginKit.Swap(um.LoginGameObject, um.MainGameObject));
            LoginKit.Button("NewAccountButton", login, out um.loginNewAccount, () => LoginKit.Swap(um.LoginGameObject, um.RegisterGameObject));

            Transform register = LoginKit.Panel("RegisterPanel", root, false);
            um.RegisterGameObject = register.gameObject;
            um.registerTitleLabel = Kit.Label("RegisterTitle", register, "");
            um.registerUsernameLabel = Kit.Label("RegisterUsernameLabel", register, "");
            um.registerPasswordLabel = Kit.Label("RegisterPasswordLabel", register, "");
            um.registerConfirmPasswordLabel = Kit.Label("RegisterConfirmPasswordLabel", register, "");
            um.RegisterPidInputField = LoginKit.Input("RegisterPidInputField", register);
            um.RegisterPasswordInputField = LoginKit.Input("RegisterPasswordInputField", register);
            um.ConfirmRegisterPasswordInputField = LoginKit.Input("ConfirmRegisterPasswordInputField", register);
            LoginKit.Button("RegisterButton", register, out um.registerSendLabel, um.Register);
            // The register panel's return goes back to LoginPanel, not to the first screen.
            LoginKit.Button("RegisterReturnButton", register, out um.registerReturnLabel, () => LoginKit.Swap(um.RegisterGameObject, um.LoginGameObject));

            // The fast-register form has a single id field and sends through ClickFastRegister.
            Transform fastRegister = LoginKit.Panel("FastRegisterPanel", root, false);
            um.FastRegisterGameObject = fastRegister.gameObject;
            um.fastTitleLabel = Kit.Label("FastRegisterTitle", fastRegister, "");
            um.fastUsernameLabel = Kit.Label("FastRegisterUsernameLabel", fastRegister, "");
            um.FastRegisterPidInputField = LoginKit.Input("FastRegisterPidInputField", fastRegister);
            LoginKit.Button("FastRegisterButton", fastRegister, out um.fastSendLabel, um.ClickFastRegister);

            // These two panels get no children here; only their objects reach UserManager.
            um.FastLoginGameObject = LoginKit.Panel("FastLoginPanel", root, false).gameObject;
            um.SelectGameObject = LoginKit.Panel("SelectPanel", root, false).gameObject;

            // The retail-id form belongs to the login backdrop too (see the guide offers below): Guide() hides it with it.
            Transform retail = LoginKit.Panel("RetailIdRegisterPanel", um.BgGameObject.transform, false);
            um.RetailIdRegisterGameObject = retail.gameObject;
            um.RetailIdRegisterPidInputField = LoginKit.Input("RetailIdRegisterPidInputField", retail);
            LoginKit.Button("RetailIdRegisterButton", retail, out unused, um.RetailIdRegister);

            // The account settings, opened from Main's settings: the third-party bindings and the four forms.
            Transform setting = LoginKit.Panel("SettingPanel", root, false);
            um.SettingGameObject = setting.gameObject;
            // The array's five slots match the five names in auth. The loop fills each slot in
            // that order, so AuthButton[4] is the "Device" button.
            um.AuthButton = new Button[5];
            string[] auth = { "GooglePlus", "Facebook", "Wechat", "QQ", "Device" };
            for (int i = 0; i < auth.Length; i++)
            {
                // These buttons get no listener here.
                um.AuthButton[i] = LoginKit.Button("Auth" + auth[i] + "Button", setting, out unused, null);
            }
            // The account button opens the settings and asks for the binding states; the settings open the three forms.
            LoginKit.Button("AccountButton", root, out unused, () => { um.SettingGameObject.SetActive(true); um.CheckAuth(); });
            LoginKit.Button("SettingCloseButton", setting, out unused, () => um.SettingGameObject.SetActive(false));
            LoginKit.Button("OpenUpdatePasswordButton", setting, out unused, () => LoginKit.Swap(um.SettingGameObject, um.UpdatePasswordGameObject));
            LoginKit.Button("OpenUpdateEmailButton", setting, out unused, () => LoginKit.Swap(um.SettingGameObject, um.UpdateEmailGameObject));
            // Opening the info form also asks UserManager to fetch the current information into
            // it.
            LoginKit.Button("OpenUpdateInfoButton", setting, out unused, () => { LoginKit.Swap(um.SettingGameObject, um.UpdateInfoGameObject); um.GetUserInformation(); });

            Transform password = LoginKit.Panel("UpdatePasswordPanel", root, false);
            um.UpdatePasswordGameObject = password.gameObject;
            um.OldPasswordInputField = LoginKit.Input("OldPasswordInputField", password);
            um.NewPasswordInputField = LoginKit.Input("NewPasswordInputField", password);
            um.NewPasswordInputField2 = LoginKit.Input("NewPasswordInputField2", password);
            LoginKit.Button("UpdatePasswordButton", password, out unused, um.UpdatePassword);

            Transform email = LoginKit.Panel("UpdateEmailPanel", root, false);
            um.UpdateEmailGameObject = email.gameObject;
            um.EmailInputField = LoginKit.Input("EmailInputField", email);
            um.YzmInputField = LoginKit.Input("YzmInputField", email);
            // The email form takes two steps: SendEmail, then CheckEmail with the code typed into
            // YzmInputField.
            LoginKit.Button("SendEmailButton", email, out unused, um.SendEmail);
            LoginKit.Button("CheckEmailButton", email, out unused, um.CheckEmail);

            Transform info = LoginKit.Panel("UpdateInfoPanel", root, false);
            um.UpdateInfoGameObject = info.gameObject;
            um.FatherInputField = LoginKit.Input("FatherInputField", info);
            um.FatherBirthdayInputField = LoginKit.Input("FatherBirthdayInputField", info);
            um.MotherInputField = LoginKit.Input("MotherInputField", info);
            um.MotherBirthdayInputField = LoginKit.Input("MotherBirthdayInputField", info);
            LoginKit.Button("UpdateInfoButton", info, out unused, um.UpdateUserInformation);

            Transform bind = LoginKit.Panel("BindPanel", root, false);
            um.BindGameObject = bind.gameObject;
            um.bindUsernameLabel = Kit.Label("BindUsernameLabel", bind, "");
            um.bindPasswordLabel = Kit.Label("BindPasswordLabel", bind, "");
            um.bindConfirmPasswordLabel = Kit.Label("BindConfirmPasswordLabel", bind, "");
            um.BindPidInputField = LoginKit.Input("BindPidInputField", bind);
            um.BindPasswordInputField = LoginKit.Input("BindPasswordInputField", bind);
            um.BindConfirmPasswordInputField = LoginKit.Input("BindConfirmPasswordInputField", bind);
            LoginKit.Button("BindButton", bind, out unused, um.Bind);
            // Cancel runs BindCancel first and then hides the bind panel.
            LoginKit.Button("BindCancelButton", bind, out unused, () => { um.BindCancel(); um.BindGameObject.SetActive(false); });

            // The popups.
            Transform update = LoginKit.Panel("NeedUpdatePanel", root, false);
            um.needUpdateGo = update.gameObject;
            um.needUpdateTitleText = Kit.Label("NeedUpdateTitle", update, "");
            um.needUpdateText = Kit.Label("NeedUpdateTip", update, "");
            LoginKit.Button("UpdateButton", update, out um.needUpdateButtonText, um.OpenAppStore);
            // The update popup's offline choice does not hide the popup itself.
            LoginKit.Button("OfflineButton", update, out um.needUpdateButtonText2, () => Singleton<CheckNetwork>.main.OffLineMode());

            // The guide offers belong to the login backdrop: Guide() hides it, and them with it.
            Transform fastTip = LoginKit.Panel("FastLoginTip", um.BgGameObject.transform, false);
            um.fastLoginTipGo = fastTip.gameObject;
            um.fastLoginTipTitle = Kit.Label("FastLoginTipTitle", fastTip, "");
            um.fastLoginTipText = Kit.Label("FastLoginTipText", fastTip, "");
            // The tip and the guide both answer through Guide, with true for OK and false for
            // cancel or skip.
            LoginKit.Button("FastLoginTipOkButton", fastTip, out um.fastLoginTipButton1, () => um.Guide(true));
            LoginKit.Button("FastLoginTipCancelButton", fastTip, out um.fastLoginTipButton2, () => um.Guide(false));

            Transform guide = LoginKit.Panel("Guide", um.BgGameObject.transform, false);
            um._guide = guide.gameObject;
            um._guideTitle = Kit.Label("GuideTitle", guide, "");
            um._guideTip = Kit.Label("GuideTip", guide, "");
            LoginKit.Button("GuideOkButton", guide, out um._guideButton1, () => um.Guide(true));
            LoginKit.Button("GuideSkipButton", guide, out um._guideButton2, () => um.Guide(false));

            Transform guideEnd = LoginKit.Panel("GuideEnd", root, false);
            um._guideEnd = guideEnd.gameObject;
            um._guideEndTitle = Kit.Label("GuideEndTitle", guideEnd, "");
            um._guideEndTip = Kit.Label("GuideEndTip", guideEnd, "");
            // The end-of-guide OK only hides that panel.
            LoginKit.Button("GuideEndOkButton", guideEnd, out um._guideEndButton1, () => um._guideEnd.SetActive(false));

            Transform tip = LoginKit.Panel("Tip", root, false);
            um.tipGo = tip.gameObject;
            um.tipTitle = Kit.Label("TipTitle", tip, "");
            um.tipText = Kit.Label("TipText", tip, "");
            LoginKit.Button("TipOkButton", tip, out unused, () => um.tipGo.SetActive(false));

            // The loading cover is an empty hidden panel.
            um.loadingGo = LoginKit.Panel("Loading", root, false).gameObject;
        }

        /// <summary>
        /// Builds the bundle-download screen: a Downloader under a canvas, with its bar and percent
        /// text as children.
        /// </summary>
        private static void BuildLoading()
        {
            Transform canvas = Kit.Make("Canvas", null, typeof(RectTransform)).transform;
            Downloader downloader = Kit.Add<Downloader>("Downloader", canvas);
            downloader.progressImage = Kit.Add<Image>("ProgressBar", downloader.transform);
            // The bar starts at a fill of 0, so it is empty until Downloader moves it.
            downloader.progressImage.fillAmount = 0f;
            downloader.percentText = Kit.Add<Text>("Percent", downloader.transform);
        }

        /// <summary>
        /// Builds a canvas holding only LoadingScene.
        /// </summary>
        private static void BuildLoading2()
        {
            Transform canvas = Kit.Make("Canvas", null, typeof(RectTransform)).transform;
            Kit.Add<LoadingScene>("LoadingScene", canvas);
        }

        // Pieces of the login canvas.
        private static class LoginKit
        {
            /// <summary>
            /// Each panel carries an Image. Its active flag is set before the transform is
            /// returned, so the callers' children are added under a panel that is already shown or
            /// hidden.
            /// </summary>
            public static Transform Panel(string name, Transform parent, bool active)
            {
                GameObject go = Kit.Make(name, parent, typeof(RectTransform), typeof(Image));
                go.SetActive(active);
                return go.transform;
            }

            // An InputField with its placeholder child.
            public static InputField Input(string name, Transform parent)
            {
                InputField input = Kit.Make(name, parent, typeof(RectTransform), typeof(Image), typeof(InputField)).GetComponent<InputField>();
                // The placeholder is a Text child named after the field.
                input.placeholder = Kit.Add<Text>(name + "Placeholder", input.transform);
                return input;
            }

            // A Button with its label child; the listener is what the inspector's On Click would call.
            public static Button Button(string name, Transform parent, out Text label, UnityAction onClick)
            {
                // The GameObject gets a RectTransform and an Image before Kit.Button turns it into
                // a button with onClick. A null onClick is passed straight through.
                Button button = Kit.Button(Kit.Make(name, parent, typeof(RectTransform), typeof(Image)), onClick);
                label = Kit.Label(name + "Label", button.transform, "");
                return button;
            }

            /// <summary>
            /// Hides from before showing to. If both are the same object, it ends up active.
            /// </summary>
            public static void Swap(GameObject from, GameObject to)
            {
                from.SetActive(false);
                to.SetActive(true);
            }
        }
    }
}
