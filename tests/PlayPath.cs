using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Host;
using Server;
using UnityEngine;
using Xunit;

/// <summary>
/// The game started the way the host starts it, for tests: a game server on loopback (GAME_SERVER points the game at it),
/// the engine reset, every scene registered, the data folder set and "Login" loaded. Typed commands go through the host's
/// Commands; Register and GoToMain walk the way a player does. Dispose stops the server.
/// </summary>
public sealed class PlayPath : IDisposable
{
    public readonly GameServer Server = new GameServer();
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "playpath-" + Guid.NewGuid().ToString("N"));

    // Debug.Log lines of the game, and what the typed commands printed.
    public readonly List<string> Log = new List<string>();

    private static int names;
    private readonly string oldSetting = Environment.GetEnvironmentVariable("GAME_SERVER");
    private readonly Action<string> oldLog = EngineHost.Log;
    private readonly TextWriter oldOut = Console.Out;
    private readonly StringWriter serverOut = new StringWriter();

    // setup may change the server (Version, FixedDate …) before it starts.
    public PlayPath(Action<GameServer> setup = null)
    {
        Directory.CreateDirectory(Folder);
        Server.DataFolder = Path.Combine(Host.Program.FindDataFolder(), "bundles");
        Server.StoreFile = Path.Combine(Folder, "accounts.json");
        setup?.Invoke(Server);
        Console.SetOut(TextWriter.Synchronized(serverOut));
        Server.Start(FreePort());
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + Server.Port);
        Start();
    }

    // Starts the game afresh, as a player relaunching the app: the server's accounts and this device's PlayerPrefs stay.
    public void Start()
    {
        EngineHost.Reset();
        EngineHost.Log = line => { lock (Log) Log.Add(line); };
        EngineHost.DataPath = Host.Program.FindDataFolder();
        EngineHost.PlayerPrefsPath = Path.Combine(Folder, "playerprefs.txt");
        // What a new process would hold: the update address read from the setting, no session, no guide.
        GameGrobal.URL = NetWriter.Redirect(GameGrobal.URL);
        typeof(NetWriter).GetField("Sid", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
        GameGrobal.isGuide = false;
        GameGrobal.guideReward = false;
        Downloader.progress1 = 0;
        Scenes.RegisterAll();
        EngineHost.LoadScene("Login");
        Frames(3);
    }

    public string Scene => EngineHost.ActiveScene;

    public UserManager User => Singleton<UserManager>.main;

    // The actions the server answered since it started, in order: (action id, error code).
    public List<KeyValuePair<int, int>> Answers
    {
        get
        {
            List<KeyValuePair<int, int>> answers = new List<KeyValuePair<int, int>>();
            foreach (Match m in Regex.Matches(serverOut.ToString(), @"^action (\d+) -> (\d+)", RegexOptions.Multiline))
            {
                answers.Add(new KeyValuePair<int, int>(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value)));
            }
            return answers;
        }
    }

    // The ids of the actions the server answered, in order.
    public List<int> Actions => Answers.ConvertAll(a => a.Key);

    // The saves (1021) the server answered.
    public int Saves => Actions.FindAll(a => a == 1021).Count;

    // What the server printed (the e-mail codes among it).
    public string ServerOutput => serverOut.ToString();

    // A name the register form takes (6-10 letters and digits) that no other test uses.
    public static string NewName()
    {
        return "player" + (Interlocked.Increment(ref names) % 10000);
    }

    // One typed command of the host (click, type, touch, wait, show); returns what it printed.
    public string Do(string command)
    {
        StringWriter output = new StringWriter();
        Commands.Execute(command, output);
        lock (Log) Log.Add("> " + command + Environment.NewLine + output);
        return output.ToString();
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Frame();
        }
    }

    // Runs frames until done holds or that many seconds of game time have passed; true if done.
    public static bool RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds; t += Commands.Step)
        {
            if (done())
            {
                return true;
            }
            Frame();
        }
        return done();
    }

    private static void Frame()
    {
        Commands.Frame();
    }

    // The register form, filled and sent as a player does; runs until the login that follows has loaded the save
    // (the guide offer shows) or the form was refused (a tip shows). True when the account was made and logged in.
    public bool Register(string name, string password, string confirm = null)
    {
        Do("type UserManager.RegisterPidInputField " + name);
        Do("type UserManager.RegisterPasswordInputField " + password);
        Do("type UserManager.ConfirmRegisterPasswordInputField " + (confirm ?? password));
        Do("click UserManager.Register");
        UserManager user = User;
        RunUntil(() => user._guide.activeSelf || user.fastLoginTipGo.activeSelf || user.tipGo.activeSelf || Scene != "Login", 10f);
        Frames(2); // the answers to what was sent with it (SaveData) come in
        return user._guide.activeSelf || Scene != "Login";
    }

    // A new account, the guide skipped, the bundles downloaded in "Loading": true once "Main" has started.
    public bool GoToMain()
    {
        if (!Register(NewName(), "secret1"))
        {
            return false;
        }
        if (User._guide.activeSelf)
        {
            Do("click UserManager.Guide false");
        }
        return RunUntil(() => Scene == "Main" && UnityEngine.Object.FindObjectOfType<MainScene>() != null, 60f);
    }

    // A new account brought to "Main", StartGame into "Demo 2", the intro skipped with its button, the first animals out.
    public static PlayPath ToBattle()
    {
        PlayPath game = new PlayPath();
        Assert.True(game.GoToMain());
        game.Do("click MainScene.StartGame");
        Assert.True(RunUntil(() => game.Scene == "Demo 2" && GameManager.main != null && GameManager.main.ballInformation != null, 20f));
        Assert.Equal("", game.Do("click button:Skip"));
        Assert.True(GameManager.main.startShowOver);
        Assert.True(RunUntil(() => GameData.main.enemyList.Count > 0, 10f));
        return game;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        EngineHost.Log = oldLog;
        Console.SetOut(oldOut);
        Environment.SetEnvironmentVariable("GAME_SERVER", oldSetting);
        GameGrobal.URL = NetWriter.Redirect(GameGrobal.URL);
        Server.Stop();
        try
        {
            Directory.Delete(Folder, true);
        }
        catch (IOException)
        {
        }
    }

    internal static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
