/*
 * Drives the login screen and the account settings through PlayPath. PlayPath starts the game,
 * runs scripted "click", "type" and "wait" commands, and records the ids of the actions the server
 * answers. After each step a test checks three things: the ids sent since a count taken before the
 * step, the tip shown, and which panels or scene are active. game.Start begins again at the login
 * screen while keeping the server's accounts and the device's PlayerPrefs, so a test can register,
 * restart and log in again. RunUntil and Frames advance the engine clock, and a RunUntil wrapped
 * in Assert.True fails the test if its condition has not held within the limit.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PlayPath;

// The account jobs of the login screen, from the start against the server stand-in, through UserManager's own handlers.
public class LoginTests
{
    // The action ids answered after the first `skip` ones.
    private static int[] After(PlayPath game, int skip)
    {
        // Each start sends the version check 1025 first. After a register, for example, the ids
        // are [1025,1010,1003,1022,1021], and After(game, 1) gives [1010,1003,1022,1021].
        return game.Actions.Skip(skip).ToArray();
    }

    private static string TipShown(PlayPath game)
    {
        // Returns null while the tip is hidden, so comparing the result with a message also fails
        // when no tip shows at all.
        return game.User.tipGo.activeSelf ? game.User.tipText.text : null;
    }

    // A new account registered, then the game started again at its login screen.
    private static string RegisteredThenRestarted(PlayPath game)
    {
        string name = PlayPath.NewName();
        // Waiting for the loading panel to close first means the register form is taken in before
        // the form is filled.
        Ready(game);
        Assert.True(game.Register(name, "secret1"));
        game.Start();
        Ready(game);
        return name;
    }

    [Fact]
    public void TheStartChecksTheVersionAndHidesTheLoadingPanel()
    {
        using (PlayPath game = new PlayPath())
        {
            Assert.True(RunUntil(() => !game.User.loadingGo.activeSelf, 3f));
            Assert.Equal("Login", game.Scene);
            // Nothing but the version check is sent before the player acts.
            Assert.Equal(new[] { 1025 }, game.Actions.ToArray());
            Assert.False(game.User.needUpdateGo.activeSelf);
            Assert.True(game.User.MainGameObject.activeSelf);
            Assert.Equal(Localization.Get("LOGIN") + "/" + Localization.Get("REGISTER"), game.User.mainLoginLabel.text);
        }
    }

    // With the server down from the start, ten seconds on the popup offers offline play, which goes into "Demo 2".
    [Fact]
    public void WithTheServerDownAtTheStartThePopupOffersOfflinePlay()
    {
        using (PlayPath game = new PlayPath())
        {
            // The server stops before the game starts, so the very first version request already
            // fails.
            game.Server.Stop();
            game.Start();
            Assert.True(RunUntil(() => CheckNetwork.main.popup.activeSelf, 15f));
            // The popup appears ten seconds of engine time after the start; the 0.2 margin allows
            // for the frame steps.
            Assert.InRange(Time.time, 10f, 10.2f);
            Assert.Equal("", game.Do("click button:OfflineButton"));
            Assert.True(RunUntil(() => game.Scene == "Demo 2" && GameManager.main != null && GameManager.main.ballInformation != null, 10f));
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    [Fact]
    public void AnotherVersionOnTheServerShowsTheNeedUpdatePanel()
    {
        // The server reports a version other than the game's own, so the update panel shows in
        // place of the login form.
        using (PlayPath game = new PlayPath(server => server.Version = "9.9"))
        {
            Assert.True(RunUntil(() => game.User.needUpdateGo.activeSelf, 3f));
            Assert.Equal(Localization.Get("NEEDUPDATE"), game.User.needUpdateText.text);

            game.Do("click UserManager.OpenAppStore");
            Assert.Contains(game.Log, line => line.StartsWith("Application.OpenURL itms-apps://"));
        }
    }

    [Fact]
    public void RegisterGoesThroughRegisterLoginAndLoadThenLoadingDownloadsEverything()
    {
        using (PlayPath game = new PlayPath())
        {
            Ready(game);
            string name = PlayPath.NewName();

            Assert.True(game.Register(name, "secret1"));
            // In the order the test name gives, 1010, 1003 and 1022 are register, login and load,
            // with the save 1021 after them.
            Assert.Equal(new[] { 1010, 1003, 1022, 1021 }, After(game, 1));
            Assert.Equal(name, GameSave.main.userName);
            Assert.True(GameSave.main.isOnline);
            // A new account has killed nothing: the guide is offered first.
            Assert.True(game.User._guide.activeSelf);

            // Passing false turns the guide down, which sends the game on to "Loading".
            game.Do("click UserManager.Guide false");
            Assert.True(RunUntil(() => game.Scene == "Loading", 1f));
            Downloader downloader = Object.FindObjectOfType<Downloader>();
            // The bar fills, then the download enters "Main" in the frame it shows 100%.
            Assert.True(RunUntil(() => game.Scene != "Loading", 30f));
            // The text is read only after the scene has changed, so 100% must already be shown
            // when "Main" is entered.
            Assert.Equal("100%", downloader.percentText.text);
            Assert.Equal(DOWNLOAD_STATE.SUCCESS, downloader.GetDLstate());
            Assert.Equal("Main", game.Scene);
            // Every ball skin name that was downloaded has a version to go with it.
            Assert.Equal(Data.main.ballSkinsNameList.Length, Data.main.ballSkinsVersionsList.Length);
        }
    }

    [Fact]
    public void RegisterRefusesAnEmptyFieldDifferentPasswordsAndATakenName()
    {
        using (PlayPath game = new PlayPath())
        {
            Ready(game);

            Assert.False(game.Register(PlayPath.NewName(), ""));
            Assert.Equal(Localization.Get("NOTICE_CANT_BE_EMPTY"), TipShown(game));
            game.Do("click button:TipOkButton");

            Assert.False(game.Register(PlayPath.NewName(), "secret1", "secret2"));
            Assert.Equal(Localization.Get("NOTICE_PASSWORD_DIFFERENT"), TipShown(game));
            // Mismatched passwords also clear the confirm field.
            Assert.Equal("", game.User.ConfirmRegisterPasswordInputField.text);
            game.Do("click button:TipOkButton");
            Assert.Equal(new[] { 1025 }, game.Actions.ToArray());

            string name = PlayPath.NewName();
            Assert.True(game.Register(name, "secret1"));
            game.Start();
            Ready(game);
            int before = game.Actions.Count;
            // A name already on the server stops after 1010, and no login follows.
            Assert.False(game.Register(name, "secret3"));
            Assert.Equal(new[] { 1010 }, After(game, before));
            Assert.Equal(Localization.Get("NOTICE_USERNAME_ALREADY_USED"), TipShown(game));
        }
    }

    [Fact]
    public void LogInWithTheRightPasswordLoadsTheSave()
    {
        using (PlayPath game = new PlayPath())
        {
            string name = RegisteredThenRestarted(game);
            int before = game.Actions.Count;

            game.Do("type UserManager.PidInputField " + name);
            game.Do("type UserManager.PasswordInputField secret1");
            game.Do("click UserManager.Login");
            Assert.True(RunUntil(() => game.User._guide.activeSelf, 5f));
            // The two frames let the requests sent just after the guide appears be recorded.
            game.Frames(2);
            Assert.Equal(new[] { 1003, 1022, 1021 }, After(game, before));
            Assert.Equal(name, GameSave.main.userName);
            Assert.Equal(1, GameSave.main.isRegistered);
            // A registered account keeps the old-password field of the password form.
            Assert.True(game.User.OldPasswordInputField.interactable);
        }
    }

    [Fact]
    public void AWrongPasswordShowsTheServersMessage()
    {
        using (PlayPath game = new PlayPath())
        {
            string name = RegisteredThenRestarted(game);
            int before = game.Actions.Count;

            game.Do("type UserManager.PidInputField " + name);
            game.Do("type UserManager.PasswordInputField wrong12");
            game.Do("click UserManager.Login");
            Assert.True(RunUntil(() => game.User.tipGo.activeSelf, 5f));
            Assert.Equal(Localization.Get("NOTICE_WRONG_PASSWORD"), TipShown(game));
            // Only the login request went out; a refusal is not followed by a load.
            Assert.Equal(new[] { 1003 }, After(game, before));
            Assert.False(game.User.loadingGo.activeSelf);
            Assert.Equal("Login", game.Scene);

            // An e-mail address goes through the e-mail action.
            before = game.Actions.Count;
            // A name containing an address goes through 1017 in place of 1003. No such account
            // exists, so only the action id is checked.
            game.Do("type UserManager.PidInputField nobody@example.com");
            game.Do("type UserManager.PasswordInputField secret1");
            game.Do("click UserManager.Login");
            Assert.True(RunUntil(() => game.Actions.Count > before, 5f));
            Assert.Equal(new[] { 1017 }, After(game, before));
        }
    }

    // A password kept on the device that the server now refuses: the message shows, and no network popup follows.
    [Fact]
    public void AKeptPasswordTheServerRefusesShowsTheMessageAndNoNetworkPopup()
    {
        using (PlayPath game = new PlayPath())
        {
            // A pid and password kept in PlayerPrefs make the start try to log in by itself.
            PlayerPrefs.SetString("pid", "nobody1");
            PlayerPrefs.SetString("pwd", "wrong12");
            game.Start();
            // Waiting past the ten seconds after which a failed start shows the network popup
            // means the popup's absence shows the refusal was not taken for a network fault.
            game.Do("wait 12");
            Assert.Equal(Localization.Get("NOTICE_WRONG_PASSWORD"), TipShown(game));
            Assert.False(CheckNetwork.main.popup.activeSelf);
            Assert.False(game.User.loadingGo.activeSelf);
        }
    }

    // An account that the server reports locked is refused with the login's message.
    [Fact]
    public void ALockedAccountIsRefusedWithTheMessage()
    {
        using (PlayPath game = new PlayPath(server => File.WriteAllText(server.StoreFile,
            "{\"NextId\":2,\"List\":[{\"Id\":1,\"Pid\":\"locked1\",\"Password\":\"secret1\",\"IsRegistered\":1,\"Lock\":1}]}")))
        {
            Ready(game);
            Assert.False(LogIn(game, "locked1", "secret1"));
            // A locked account gets the same tip as a wrong password.
            Assert.Equal(Localization.Get("NOTICE_WRONG_PASSWORD"), TipShown(game));
            Assert.False(game.User.loadingGo.activeSelf);
        }
    }

    [Fact]
    public void GuestPlayMakesADeviceAccountAndFindsItAgainAfterARestart()
    {
        using (PlayPath game = new PlayPath())
        {
            Ready(game);

            game.Do("click UserManager.DeviceRegister");
            Assert.True(RunUntil(() => game.User.fastLoginTipGo.activeSelf, 5f));
            game.Frames(2);
            // A new device is registered with 1001 after the device check 1000. After the restart,
            // the same device gets 1002 in its place and finds the same account.
            Assert.Equal(new[] { 1000, 1001, 1003, 1022, 1021 }, After(game, 1));
            string guest = GameSave.main.userName;
            // Guest names carry the fixed marker 游客 rather than a name the player typed.
            Assert.Contains("游客", guest);
            // A guest account has no old password to give.
            Assert.Equal(0, GameSave.main.isRegistered);
            Assert.False(game.User.OldPasswordInputField.interactable);

            game.Start();
            Ready(game);
            int before = game.Actions.Count;
            game.Do("click UserManager.DeviceRegister");
            Assert.True(RunUntil(() => game.User.fastLoginTipGo.activeSelf, 5f));
            game.Frames(2);
            Assert.Equal(new[] { 1000, 1002, 1003, 1022, 1021 }, After(game, before));
            Assert.Equal(guest, GameSave.main.userName);
        }
    }

    // ---------------------------------------------------------------- jobs 5-7: sign-in, account settings, cloud save

    // The same without the saves (1021) that "Main" sends by itself.
    private static int[] AfterNoSaves(PlayPath game, int skip)
    {
        // "Main" sends saves on its own timing, so leaving 1021 out keeps the expected lists
        // fixed.
        return After(game, skip).Where(a => a != 1021).ToArray();
    }

    private static void Ready(PlayPath game)
    {
        // The result is not asserted, so a test goes on after three seconds either way.
        RunUntil(() => !game.User.loadingGo.activeSelf, 3f);
    }

    // The login form, filled and sent; true once the save has loaded (the guide offer shows or "Loading" starts).
    private static bool LogIn(PlayPath game, string name, string password)
    {
        game.Do("type UserManager.PidInputField " + name);
        game.Do("type UserManager.PasswordInputField " + password);
        game.Do("click UserManager.Login");
        UserManager user = game.User;
        // There are three ways the login can end: the guide offer, a tip (which means refused), or
        // a scene change.
        RunUntil(() => user._guide.activeSelf || user.tipGo.activeSelf || game.Scene != "Login", 5f);
        game.Frames(2);
        // A refused login leaves the game on "Login" without the guide offer, so this returns
        // false.
        return user._guide.activeSelf || game.Scene != "Login";
    }

    private static string[] AuthLabels(PlayPath game)
    {
        // Reads the first Text child of each button, in the order of AuthButton; index 4 is the
        // device button.
        return game.User.AuthButton.Select(b => b.GetComponentInChildren<Text>().text).ToArray();
    }

    // Job 5: the sign-in service's id finds no account, so a retail id is registered for it; the next sign-in finds it.
    [Fact]
    public void ThirdPartySignInRegistersARetailIdThenFindsTheAccountAgain()
    {
        using (PlayPath game = new PlayPath())
        {
            Ready(game);
            game.Do("click button:ThirdPartyLoginButton");
            Assert.True(RunUntil(() => game.User.RetailIdRegisterGameObject.activeSelf, 5f));
            // The sign-in id 1011 finds no account, so the retail id form opens and nothing more
            // is sent.
            Assert.Equal(new[] { 1011 }, After(game, 1));

            string name = PlayPath.NewName();
            game.Do("type UserManager.RetailIdRegisterPidInputField " + name);
            game.Do("click UserManager.RetailIdRegister");
            Assert.True(RunUntil(() => game.User._guide.activeSelf, 5f));
            game.Frames(2);
            // 1012 registers the retail id, and the usual login, load and save follow it.
            Assert.Equal(new[] { 1011, 1012, 1003, 1022, 1021 }, After(game, 1));
            Assert.Equal(name, GameSave.main.userName);
            Assert.Equal(2, GameSave.main.isRegistered);
            // Skipping the guide leaves the login screens, the form with them.
            game.Do("click button:GuideSkipButton");
            // The form's parents are hidden, so activeInHierarchy is false even though the form's
            // own flag is not checked.
            Assert.False(game.User.RetailIdRegisterGameObject.activeInHierarchy);

            game.Start();
            Ready(game);
            int before = game.Actions.Count;
            game.Do("click button:ThirdPartyLoginButton");
            Assert.True(RunUntil(() => game.User._guide.activeSelf, 5f));
            game.Frames(2);
            // This time 1011 finds the account, so 1012 and the form are skipped.
            Assert.Equal(new[] { 1011, 1003, 1022, 1021 }, After(game, before));
            Assert.Equal(name, GameSave.main.userName);
            Assert.False(game.User.RetailIdRegisterGameObject.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // A retail id already taken is refused with the taken-name message.
    [Fact]
    public void ATakenRetailIdIsRefusedWithTheMessage()
    {
        using (PlayPath game = new PlayPath())
        {
            string taken = RegisteredThenRestarted(game);
            game.Do("click button:ThirdPartyLoginButton");
            Assert.True(RunUntil(() => game.User.RetailIdRegisterGameObject.activeSelf, 5f));
            // A name taken through the ordinary register form is also refused as a retail id.
            game.Do("type UserManager.RetailIdRegisterPidInputField " + taken);
            game.Do("click UserManager.RetailIdRegister");
            Assert.True(RunUntil(() => game.User.tipGo.activeSelf, 5f));
            Assert.Equal(Localization.Get("NOTICE_USERNAME_ALREADY_USED"), TipShown(game));
            Assert.False(game.User.loadingGo.activeSelf);
        }
    }

    // CheckAuth shows what is bound: the platform the account signed in with, and the device once bound and until cancelled.
    [Fact]
    public void TheAuthButtonsShowTheBindingsAndTheDeviceButtonBindsAndCancels()
    {
        using (PlayPath game = new PlayPath())
        {
            Ready(game);
            game.Do("click button:ThirdPartyLoginButton");
            RunUntil(() => game.User.RetailIdRegisterGameObject.activeSelf, 5f);
            game.Do("type UserManager.RetailIdRegisterPidInputField " + PlayPath.NewName());
            game.Do("click UserManager.RetailIdRegister");
            Assert.True(RunUntil(() => game.User._guide.activeSelf, 5f));
            game.Frames(2);

            int before = game.Actions.Count;
            game.Do("click button:AccountButton");
            game.Frames(2);
            // Only the first button, for the platform the account signed in with, shows bound.
            Assert.Equal(new[] { "已授权", "点击授权", "点击授权", "点击授权", "点击授权" }, AuthLabels(game));

            game.Do("click button:AuthDeviceButton");
            game.Frames(3);
            Assert.Equal("点击取消授权", AuthLabels(game)[4]);
            Assert.Equal(Color.green, game.User.AuthButton[4].image.color);

            game.Do("click button:AuthDeviceButton");
            game.Frames(3);
            Assert.Equal("点击授权", AuthLabels(game)[4]);
            Assert.Equal(Color.white, game.User.AuthButton[4].image.color);
            // 1018 is sent when the account panel opens and again after each device click. Between
            // them, 1013 binds the device and 1016 cancels it.
            Assert.Equal(new[] { 1018, 1013, 1018, 1016, 1018 }, After(game, before));
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // A guest binds a name and password (1023 asks whether the name is free, 1024 takes it) and then logs in with them.
    [Fact]
    public void AGuestBindsANameAndPasswordAndLogsInWithThem()
    {
        using (PlayPath game = new PlayPath())
        {
            string taken = RegisteredThenRestarted(game);
            game.Do("click UserManager.DeviceRegister");
            Assert.True(RunUntil(() => game.User.fastLoginTipGo.activeSelf, 5f));
            game.Do("click UserManager.Guide false");
            // The generous limit covers the downloads on the way through "Loading".
            Assert.True(RunUntil(() => game.Scene == "Main" && MainScene.main != null, 60f));
            game.Do("click OptionsManager.Select -1");
            game.Do("click button:Bind Button");
            Assert.True(game.User.BindGameObject.activeSelf);

            // A name in use is refused.
            int before = game.Actions.Count;
            game.Do("type UserManager.BindPidInputField " + taken);
            game.Do("type UserManager.BindPasswordInputField secret1");
            game.Do("type UserManager.BindConfirmPasswordInputField secret1");
            game.Do("click UserManager.Bind");
            Assert.True(RunUntil(() => game.User.tipGo.activeSelf, 5f));
            // A name that is taken stops at the check 1023, without 1024.
            Assert.Equal(new[] { 1023 }, AfterNoSaves(game, before));
            Assert.Equal(Localization.Get("NOTICE_USERNAME_ALREADY_USED"), TipShown(game));
            game.Do("click button:TipOkButton");

            before = game.Actions.Count;
            string name = PlayPath.NewName();
            game.Do("type UserManager.BindPidInputField " + name);
            game.Do("type UserManager.BindPasswordInputField secret1");
            game.Do("type UserManager.BindConfirmPasswordInputField secret1");
            game.Do("click UserManager.Bind");
            Assert.True(RunUntil(() => game.User.tipGo.activeSelf, 5f));
            Assert.Equal(new[] { 1023, 1024 }, AfterNoSaves(game, before));
            Assert.Equal(Localization.Get("BIND_Y"), TipShown(game));
            Assert.False(game.User.BindGameObject.activeSelf);
            // Once the guest is bound, the settings swap the bind button for the exit button.
            Assert.False(MainSetting.main.bindButtonGo.activeSelf);
            Assert.True(MainSetting.main.exitButtonGo.activeSelf);

            game.Start();
            Ready(game);
            Assert.True(LogIn(game, name, "secret1"));
            // The bound guest now counts as a name-and-password account.
            Assert.Equal(1, GameSave.main.isRegistered);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // Job 6: the four fields persist, the new password replaces the old one, and Logout goes back to "Login".
    [Fact]
    public void AccountSettingsKeepTheFourFieldsChangeThePasswordAndLogOut()
    {
        using (PlayPath game = new PlayPath())
        {
            Ready(game);
            // GoToMain leaves an account with the password secret1, which the later steps rely on
            // as the old password.
            Assert.True(game.GoToMain());
            string name = GameSave.main.userName;
            int before = game.Actions.Count;

            game.Do("click button:AccountButton");
            game.Do("click button:OpenUpdateInfoButton");
            game.Frames(2);
            Assert.Equal("", game.User.FatherInputField.text);
            game.Do("type UserManager.FatherInputField Tom");
            game.Do("type UserManager.FatherBirthdayInputField 1970-01-02");
            game.Do("type UserManager.MotherInputField Ann");
            game.Do("type UserManager.MotherBirthdayInputField 1972-03-04");
            game.Do("click UserManager.UpdateUserInformation");
            game.Frames(2);
            Assert.False(game.User.UpdateInfoGameObject.activeSelf);
            Assert.True(game.User.SettingGameObject.activeSelf);
            Assert.False(game.User.loadingGo.activeSelf);

            game.Do("click button:OpenUpdatePasswordButton");
            game.Do("type UserManager.OldPasswordInputField secret1");
            game.Do("type UserManager.NewPasswordInputField secret2");
            game.Do("type UserManager.NewPasswordInputField2 secret2");
            game.Do("click UserManager.UpdatePassword");
            game.Frames(2);
            Assert.False(game.User.UpdatePasswordGameObject.activeSelf);
            Assert.False(game.User.loadingGo.activeSelf);

            UserManager old = game.User;
            game.Do("click UserManager.Logout");
            Assert.True(RunUntil(() => game.Scene == "Login" && old == null, 3f));
            Ready(game);
            // The list ends with the 1025 sent when Logout goes back to "Login".
            Assert.Equal(new[] { 1018, 1005, 1004, 1006, 1007, 1025 }, AfterNoSaves(game, before));
            Assert.True(game.User.MainGameObject.activeSelf);

            // The old password no longer works after the change.
            Assert.False(LogIn(game, name, "secret1"));
            Assert.Equal(Localization.Get("NOTICE_WRONG_PASSWORD"), TipShown(game));
            game.Do("click button:TipOkButton");
            Assert.True(LogIn(game, name, "secret2"));
            game.Do("click button:AccountButton");
            game.Do("click button:OpenUpdateInfoButton");
            game.Frames(2);
            Assert.Equal(new[] { "Tom", "1970-01-02", "Ann", "1972-03-04" },
                new[] { game.User.FatherInputField.text, game.User.FatherBirthdayInputField.text, game.User.MotherInputField.text, game.User.MotherBirthdayInputField.text });
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // New passwords that differ send nothing.
    [Fact]
    public void DifferentNewPasswordsChangeNothing()
    {
        using (PlayPath game = new PlayPath())
        {
            Ready(game);
            Assert.True(game.Register(PlayPath.NewName(), "secret1"));
            int before = game.Actions.Count;
            game.Do("click button:AccountButton");
            game.Frames(2);
            game.Do("click button:OpenUpdatePasswordButton");
            game.Do("type UserManager.OldPasswordInputField secret1");
            game.Do("type UserManager.NewPasswordInputField secret2");
            game.Do("type UserManager.NewPasswordInputField2 secret3");
            game.Do("click UserManager.UpdatePassword");
            game.Frames(2);
            // Only the account panel's 1018 went out; differing new passwords are refused before
            // sending, and the form stays open.
            Assert.Equal(new[] { 1018 }, After(game, before));
            Assert.True(game.User.UpdatePasswordGameObject.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // SendEmail's code, given back with CheckEmail, sets the address (a wrong code does not); the address then logs in.
    [Fact]
    public void ACheckedEmailAddressLogsIn()
    {
        using (PlayPath game = new PlayPath())
        {
            Ready(game);
            string name = PlayPath.NewName();
            Assert.True(game.Register(name, "secret1"));
            game.Do("click button:AccountButton");
            game.Do("click button:OpenUpdateEmailButton");
            game.Do("type UserManager.EmailInputField " + name + "@example.com");
            game.Do("click UserManager.SendEmail");
            game.Frames(2);
            // The code is read from the server's console output; an empty capture means no code
            // was printed.
            string code = Regex.Match(game.ServerOutput, "email code for " + name + "@example.com: (\\d+)").Groups[1].Value;
            Assert.NotEqual("", code);

            game.Do("type UserManager.EmailInputField " + name + "@example.com");
            // The wrong code 0 leaves the e-mail form open.
            game.Do("type UserManager.YzmInputField 0");
            game.Do("click UserManager.CheckEmail");
            game.Frames(2);
            Assert.True(game.User.UpdateEmailGameObject.activeSelf);

            game.Do("type UserManager.EmailInputField " + name + "@example.com");
            game.Do("type UserManager.YzmInputField " + code);
            game.Do("click UserManager.CheckEmail");
            game.Frames(2);
            Assert.False(game.User.UpdateEmailGameObject.activeSelf);
            Assert.True(game.User.SettingGameObject.activeSelf);

            game.Start();
            Ready(game);
            int before = game.Actions.Count;
            Assert.True(LogIn(game, name + "@example.com", "secret1"));
            // A checked address logs in through 1017, which replaces 1003, and then loads the same
            // account.
            Assert.Equal(new[] { 1017, 1003, 1022, 1021 }, After(game, before));
            Assert.Equal(name, GameSave.main.userName);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // The fields of GameSave that SaveData sends, by name.
    private static readonly string[] SavedFields =
    {
        "userName", "userIcon", "gold", "diamonds", "freeChestCurrentScore", "freeGoldChestTimer", "freeDiamondChestTimer",
        "freeScoreChestWaveNb", "highScore", "itemsPurchase", "skillsLevel", "animalSkinEquipped", "animalSkinUnlocked",
        "ballSkinEquipped", "ballSkinUnlocked", "shardsNumber", "shardsState", "unlockHeadIcon", "animalsKillCount",
        "freeDiamondsTimer", "freeDiamondsNumber", "buyDiamondsCount", "questProgress", "questState", "VIPLevel", "VIPDiamonds", "VIPHadReward",
    };

    // Each saved field as "name=value" (lists joined by commas).
    private static string[] Saved(GameSave save)
    {
        return SavedFields.Select(f =>
        {
            object v = typeof(GameSave).GetField(f).GetValue(save);
            // Strings are left unjoined, since a string is itself enumerable; arrays and lists
            // become comma-joined values.
            return f + "=" + (v is IEnumerable list && !(v is string) ? string.Join(",", list.Cast<object>()) : v);
        }).ToArray();
    }

    // Gives every saved field a value of its own: numbers count up from 2 (lists keep their lengths), timers are tick counts.
    private static void FillSave(GameSave save)
    {
        // Counting from 2 keeps every filled value off 0 and 1.
        int n = 2;
        // userName is left alone so that the account can still be found under its own name.
        foreach (string f in SavedFields.Where(f => f != "userName"))
        {
            FieldInfo field = typeof(GameSave).GetField(f);
            object v = field.GetValue(save);
            // Arrays and lists are filled in place, so their lengths stay the same.
            if (v is int[] array)
                for (int i = 0; i < array.Length; i++) array[i] = n++;
            else if (v is List<int> list)
                for (int i = 0; i < list.Count; i++) list[i] = n++;
            else if (field.FieldType == typeof(string))
                field.SetValue(save, (638400000000000000L + n++).ToString());
            else
                field.SetValue(save, n++);
        }
    }

    // Job 7: SaveData sends every saved field; after a fresh start LoadData gives them back, with this device's offline gold
    // added and its offline high score kept where higher.
    [Fact]
    public void TheCloudSaveComesBackAfterAFreshStartWithTheOfflineGainsMerged()
    {
        using (PlayPath game = new PlayPath())
        {
            Ready(game);
            string name = PlayPath.NewName();
            Assert.True(game.Register(name, "secret1"));
            FillSave(GameSave.main);
            // Set after FillSave so that the offline score of 900 is the higher one.
            GameSave.main.highScore = 500;
            string[] saved = Saved(GameSave.main);
            game.Do("click UserManager.SaveData");
            game.Frames(2);
            JObject store = JObject.Parse(File.ReadAllText(game.Server.StoreFile));
            JObject sent = (JObject)store["List"].Single(a => (string)a["Pid"] == name)["Save"];
            // The server keeps each field with its first letter upper-cased ("gold" becomes
            // "Gold"), plus LoginId. Both sides are sorted ordinally so field order does not
            // matter.
            Assert.Equal(SavedFields.Select(f => char.ToUpperInvariant(f[0]) + f.Substring(1)).Append("LoginId").OrderBy(f => f, System.StringComparer.Ordinal),
                sent.Properties().Select(p => p.Name).OrderBy(f => f, System.StringComparer.Ordinal));

            // What an offline match's result leaves on this device (GameResult).
            PlayerPrefs.SetInt("OfflineGold", 100);
            PlayerPrefs.SetInt("OfflineHighScore", 900);
            game.Start();
            Ready(game);
            Assert.True(LogIn(game, name, "secret1"));
            string[] loaded = Saved(GameSave.main);
            // All fields other than gold and highScore must come back exactly as saved.
            Assert.Equal(saved.Where(f => !f.StartsWith("gold=") && !f.StartsWith("highScore=")), loaded.Where(f => !f.StartsWith("gold=") && !f.StartsWith("highScore=")));
            // The offline 100 is added to the saved gold.
            Assert.Equal(int.Parse(saved.Single(f => f.StartsWith("gold=")).Substring(5)) + 100, GameSave.main.gold);
            // 900 beats the saved 500, so the offline score is kept.
            Assert.Equal(900, GameSave.main.highScore);
            // The offline gold is cleared once it has been merged, so it cannot be added twice.
            Assert.Equal(0, PlayerPrefs.GetInt("OfflineGold"));
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    // The offline gains stay out of an account when another account has logged in on this device since.
    [Fact]
    public void OfflineGainsStayOutOfAnAccountWhenAnotherLoggedInHereSince()
    {
        using (PlayPath game = new PlayPath())
        {
            Ready(game);
            string first = PlayPath.NewName();
            Assert.True(game.Register(first, "secret1"));
            game.Start();
            Ready(game);
            Assert.True(game.Register(PlayPath.NewName(), "secret1"));

            PlayerPrefs.SetInt("OfflineGold", 100);
            PlayerPrefs.SetInt("OfflineHighScore", 900);
            game.Start();
            Ready(game);
            Assert.True(LogIn(game, first, "secret1"));
            // The first account never had FillSave run, so zeros show that the offline gains were
            // not merged into it.
            Assert.Equal(0, GameSave.main.gold);
            Assert.Equal(0, GameSave.main.highScore);
            // The gains remain on the device, still unmerged.
            Assert.Equal(100, PlayerPrefs.GetInt("OfflineGold"));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
