using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The account jobs of the login screen, from the start against the server stand-in, through UserManager's own handlers.
public class LoginTests
{
    // The action ids answered after the first `skip` ones.
    private static int[] After(PlayPath game, int skip)
    {
        return game.Actions.Skip(skip).ToArray();
    }

    private static string TipShown(PlayPath game)
    {
        return game.User.tipGo.activeSelf ? game.User.tipText.text : null;
    }

    [Fact]
    public void TheStartChecksTheVersionAndHidesTheLoadingPanel()
    {
        using (PlayPath game = new PlayPath())
        {
            Assert.True(game.RunUntil(() => !game.User.loadingGo.activeSelf, 3f));
            Assert.Equal("Login", game.Scene);
            Assert.Equal(new[] { 1025 }, game.Actions.ToArray());
            Assert.False(game.User.needUpdateGo.activeSelf);
            Assert.True(game.User.MainGameObject.activeSelf);
            Assert.Equal(Localization.Get("LOGIN") + "/" + Localization.Get("REGISTER"), game.User.mainLoginLabel.text);
        }
    }

    [Fact]
    public void AnotherVersionOnTheServerShowsTheNeedUpdatePanel()
    {
        using (PlayPath game = new PlayPath(server => server.Version = "9.9"))
        {
            Assert.True(game.RunUntil(() => game.User.needUpdateGo.activeSelf, 3f));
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
            game.RunUntil(() => !game.User.loadingGo.activeSelf, 3f);
            string name = PlayPath.NewName();

            Assert.True(game.Register(name, "secret1"));
            Assert.Equal(new[] { 1010, 1003, 1022, 1021 }, After(game, 1));
            Assert.Equal(name, GameSave.main.userName);
            Assert.True(GameSave.main.isOnline);
            // A new account has killed nothing: the guide is offered first.
            Assert.True(game.User._guide.activeSelf);

            game.Do("click UserManager.Guide false");
            Assert.True(game.RunUntil(() => game.Scene == "Loading", 1f));
            Downloader downloader = Object.FindObjectOfType<Downloader>();
            // The bar fills, then the download enters "Main" in the frame it shows 100%.
            Assert.True(game.RunUntil(() => game.Scene != "Loading", 30f));
            Assert.Equal("100%", downloader.percentText.text);
            Assert.Equal(DOWNLOAD_STATE.SUCCESS, downloader.GetDLstate());
            Assert.Equal("Main", game.Scene);
            Assert.Equal(Data.main.ballSkinsNameList.Length, Data.main.ballSkinsVersionsList.Length);
        }
    }

    [Fact]
    public void RegisterRefusesAnEmptyFieldDifferentPasswordsAndATakenName()
    {
        using (PlayPath game = new PlayPath())
        {
            game.RunUntil(() => !game.User.loadingGo.activeSelf, 3f);

            Assert.False(game.Register(PlayPath.NewName(), ""));
            Assert.Equal(Localization.Get("NOTICE_CANT_BE_EMPTY"), TipShown(game));
            game.Do("click button:TipOkButton");

            Assert.False(game.Register(PlayPath.NewName(), "secret1", "secret2"));
            Assert.Equal(Localization.Get("NOTICE_PASSWORD_DIFFERENT"), TipShown(game));
            Assert.Equal("", game.User.ConfirmRegisterPasswordInputField.text);
            game.Do("click button:TipOkButton");
            Assert.Equal(new[] { 1025 }, game.Actions.ToArray());

            string name = PlayPath.NewName();
            Assert.True(game.Register(name, "secret1"));
            game.Start();
            game.RunUntil(() => !game.User.loadingGo.activeSelf, 3f);
            int before = game.Actions.Count;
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
            string name = PlayPath.NewName();
            game.RunUntil(() => !game.User.loadingGo.activeSelf, 3f);
            Assert.True(game.Register(name, "secret1"));
            game.Start();
            game.RunUntil(() => !game.User.loadingGo.activeSelf, 3f);
            int before = game.Actions.Count;

            game.Do("type UserManager.PidInputField " + name);
            game.Do("type UserManager.PasswordInputField secret1");
            game.Do("click UserManager.Login");
            Assert.True(game.RunUntil(() => game.User._guide.activeSelf, 5f));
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
            string name = PlayPath.NewName();
            game.RunUntil(() => !game.User.loadingGo.activeSelf, 3f);
            Assert.True(game.Register(name, "secret1"));
            game.Start();
            game.RunUntil(() => !game.User.loadingGo.activeSelf, 3f);
            int before = game.Actions.Count;

            game.Do("type UserManager.PidInputField " + name);
            game.Do("type UserManager.PasswordInputField wrong12");
            game.Do("click UserManager.Login");
            Assert.True(game.RunUntil(() => game.User.tipGo.activeSelf, 5f));
            Assert.Equal(Localization.Get("NOTICE_WRONG_PASSWORD"), TipShown(game));
            Assert.Equal(new[] { 1003 }, After(game, before));
            Assert.False(game.User.loadingGo.activeSelf);
            Assert.Equal("Login", game.Scene);
        }
    }

    [Fact]
    public void AnEmailAddressLogsInThroughTheEmailAction()
    {
        using (PlayPath game = new PlayPath())
        {
            game.RunUntil(() => !game.User.loadingGo.activeSelf, 3f);

            game.Do("type UserManager.PidInputField nobody@example.com");
            game.Do("type UserManager.PasswordInputField secret1");
            game.Do("click UserManager.Login");
            Assert.True(game.RunUntil(() => game.User.tipGo.activeSelf, 5f));
            Assert.Equal(new[] { 1017 }, After(game, 1));
            Assert.Equal(Localization.Get("NOTICE_WRONG_PASSWORD"), TipShown(game));
        }
    }

    [Fact]
    public void GuestPlayMakesADeviceAccountAndFindsItAgainAfterARestart()
    {
        using (PlayPath game = new PlayPath())
        {
            game.RunUntil(() => !game.User.loadingGo.activeSelf, 3f);

            game.Do("click UserManager.DeviceRegister");
            Assert.True(game.RunUntil(() => game.User.fastLoginTipGo.activeSelf, 5f));
            game.Frames(2);
            Assert.Equal(new[] { 1000, 1001, 1003, 1022, 1021 }, After(game, 1));
            string guest = GameSave.main.userName;
            Assert.StartsWith("Guest", guest);
            // A guest account has no old password to give.
            Assert.Equal(0, GameSave.main.isRegistered);
            Assert.False(game.User.OldPasswordInputField.interactable);

            game.Start();
            game.RunUntil(() => !game.User.loadingGo.activeSelf, 3f);
            int before = game.Actions.Count;
            game.Do("click UserManager.DeviceRegister");
            Assert.True(game.RunUntil(() => game.User.fastLoginTipGo.activeSelf, 5f));
            game.Frames(2);
            Assert.Equal(new[] { 1000, 1002, 1003, 1022, 1021 }, After(game, before));
            Assert.Equal(guest, GameSave.main.userName);
        }
    }

    [Fact]
    public void TheWayInReachesMainAndTheBattle()
    {
        using (PlayPath game = new PlayPath())
        {
            game.RunUntil(() => !game.User.loadingGo.activeSelf, 3f);
            Assert.True(game.GoToMain());
            MainScene main = MainScene.main;
            Assert.Equal(GameSave.main.gold.ToString(), main.coinLabel.text);
            Assert.Equal(GameSave.main.diamonds.ToString(), main.crystalLabel.text);

            game.Do("click MainScene.StartGame");
            Assert.True(game.RunUntil(() => game.Scene == "Loading2", 1f));
            Assert.Equal("Demo 2", GameSave.main.loadScene);
            Assert.True(game.RunUntil(() => game.Scene == "Demo 2", 2f));
        }
    }
}
