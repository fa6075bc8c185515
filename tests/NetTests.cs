using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Server;
using UnityEngine;
using Xunit;

// No test may reach the addresses the code names: unless a test points GAME_SERVER at its own server,
// every address goes to a closed loopback port.
static class NoOutsideAddresses
{
    [ModuleInitializer]
    internal static void Init()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:9");
        }
    }
}

// The network client (Net, NetWriter, ActionParam, ActionResult) against the server stand-in on loopback,
// with the actions and parameters that UserManager and RankingItemContainer send.
public class NetTests : IDisposable
{
    private readonly GameServer server = new GameServer();
    private readonly string folder = Path.Combine(Path.GetTempPath(), "nettests-" + Guid.NewGuid().ToString("N"));
    private readonly string oldSetting = Environment.GetEnvironmentVariable("GAME_SERVER");
    private readonly Action<string> oldLog = EngineHost.Log;
    private readonly List<string> log = new List<string>();

    public NetTests()
    {
        Directory.CreateDirectory(folder);
        server.StoreFile = Path.Combine(folder, "accounts.json");
        server.DataFolder = folder;
        server.Start(PlayPath.FreePort());
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + server.Port);
        EngineHost.Reset();
        EngineHost.Log = line => log.Add(line);
        // What UserManager.Awake sets.
        NetWriter.SetUrl("game.example:9003");
        NetWriter.SetMd5Key("YOUR_MD5_KEY");
    }

    public void Dispose()
    {
        EngineHost.Log = oldLog;
        Environment.SetEnvironmentVariable("GAME_SERVER", oldSetting);
        server.Stop();
        Directory.Delete(folder, true);
    }

    private static ActionParam Param(params object[] pairs)
    {
        ActionParam param = new ActionParam();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            param[(string)pairs[i]] = pairs[i + 1];
        }
        return param;
    }

    // Sends one action; the answer must reach the callback in the next frame, not in this one. Null: refused.
    private static ActionResult Call(int actionId, ActionParam param)
    {
        ActionResult result = null;
        Net.Instance.Send(actionId, r => result = r, param, true);
        Assert.Null(result);
        EngineHost.Tick(0.02f);
        return result;
    }

    // The fields UserManager.SaveData sends, with the given gold.
    private static ActionParam SaveParam(int gold)
    {
        return Param("UserName", "player", "UserIcon", 2, "Gold", gold, "Diamonds", 40, "FreeChestCurrentScore", 0,
            "FreeGoldChestTimer", "0", "FreeDiamondChestTimer", "0", "FreeScoreChestWaveNb", 0, "HighScore", 900,
            "ItemsPurchase", "1,0,2", "SkillsLevel", "1,1,1,1,0,0", "AnimalSkinEquipped", 0, "AnimalSkinUnlocked", "1,0",
            "BallSkinEquipped", 1, "BallSkinUnlocked", "1,1", "ShardsNumber", "0,3", "ShardsState", "0,0",
            "UnlockHeadIcon", "1,0", "AnimalsKillCount", "5,7", "FreeDiamondsTimer", "2024101", "FreeDiamondsNumber", 1,
            "BuyDiamondsCount", "0,0,0,0,0,0", "QuestProgress", "0,1", "QuestState", "0,0", "VIPLevel", 0, "VIPDiamonds", 0,
            "VIPHadReward", "0,0,0,0", "LoginId", 3);
    }

    [Fact]
    public void RegisterThenLogInSaveAndLoadKeepTheGold()
    {
        Assert.Equal(0, Call(1025, Param("Version", VersionSettings.Version)).Get<int>("NeedUpdate"));
        Assert.Equal(1, Call(1025, Param("Version", "0.9")).Get<int>("NeedUpdate"));

        Assert.Equal(1, Call(1010, Param("Pid", "tester1", "Password", "secret1")).Get<int>("Success"));
        Assert.Equal(0, Call(1010, Param("Pid", "tester1", "Password", "other12")).Get<int>("Success"));

        ActionResult login = Call(1003, Param("Pid", "tester1", "Password", "secret1"));
        Assert.NotEqual(0, login.Get<int>("Id"));
        Assert.Equal(0, login.Get<int>("Lock"));
        Assert.Equal(1, login.Get<int>("IsRegistered"));

        // A new account loads what the client can read: lists it pads, timers it parses.
        ActionResult fresh = Call(1022, null);
        Assert.Equal("tester1", fresh.Get<string>("UserName"));
        Assert.Equal(0, fresh.Get<int>("Gold"));
        Assert.Equal("0", fresh.Get<string>("FreeGoldChestTimer"));

        Assert.Equal(1, Call(1021, SaveParam(1234)).Get<int>("Success"));
        ActionResult loaded = Call(1022, null);
        Assert.Equal(1234, loaded.Get<int>("Gold"));
        Assert.Equal(40, loaded.Get<int>("Diamonds"));
        Assert.Equal("1,1,1,1,0,0", loaded.Get<string>("SkillsLevel"));
        Assert.Equal(3, loaded.Get<int>("LoginId"));
        Assert.Equal(1, loaded.Get<int>("IsRegistered"));

        // A restart keeps the account and its save (the session does not survive).
        server.Stop();
        server.Start(server.Port);
        Assert.NotEqual(0, Call(1003, Param("Pid", "tester1", "Password", "secret1")).Get<int>("Id"));
        Assert.Equal(1234, Call(1022, null).Get<int>("Gold"));
    }

    [Fact]
    public void AWrongPasswordOrUnknownAccountIsRefusedWithTheServersMessage()
    {
        Assert.Equal(1, Call(1010, Param("Pid", "tester2", "Password", "secret2")).Get<int>("Success"));

        Assert.Null(Call(1003, Param("Pid", "tester2", "Password", "wrong22")));
        Assert.Contains(log, line => line.Contains("NOTICE_WRONG_PASSWORD"));
        log.Clear();
        Assert.Null(Call(1003, Param("Pid", "nobody9", "Password", "secret2")));
        Assert.Contains(log, line => line.Contains("NOTICE_WRONG_PASSWORD"));

        Assert.NotEqual(0, Call(1003, Param("Pid", "tester2", "Password", "secret2")).Get<int>("Id"));
    }

    [Fact]
    public async Task TheSettingPointsEveryAddressAtTheServerWhichServesFilesAndTheDate()
    {
        string server_ = "http://127.0.0.1:" + server.Port;
        Assert.Equal(server_ + "/update/BUNDLES/SnowBall/", NetWriter.Redirect("http://updates.example:8091/update/BUNDLES/SnowBall/"));
        Assert.Equal(server_ + "/", NetWriter.Redirect("http://www.bing.com"));
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        Assert.Equal("http://www.bing.com", NetWriter.Redirect("http://www.bing.com"));
        Environment.SetEnvironmentVariable("GAME_SERVER", server_);

        File.WriteAllText(Path.Combine(folder, "DataVersions.txt"), "1.0:a");
        using (HttpClient client = new HttpClient())
        {
            HttpResponseMessage file = await client.GetAsync(NetWriter.Redirect("http://updates.example:8091/update/BUNDLES/SnowBall/") + "DataVersions.txt");
            Assert.Equal("1.0:a", await file.Content.ReadAsStringAsync());
            Assert.NotNull(file.Headers.Date);
            Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync(server_ + "/update/BUNDLES/SnowBall/a/missing.txt")).StatusCode);
            HttpResponseMessage time = await client.GetAsync(NetWriter.Redirect("http://www.bing.com"));
            Assert.Equal(HttpStatusCode.OK, time.StatusCode);
            Assert.NotNull(time.Headers.Date);
        }
    }

    [Fact]
    public void ALostConnectionIsReportedAsServerBusyAndNotHandedToTheCallback()
    {
        server.Stop();
        Assert.Null(Call(1025, Param("Version", VersionSettings.Version)));
        Assert.Contains(log, line => line.Contains("服务器繁忙"));
        server.Start(server.Port);
    }
}
