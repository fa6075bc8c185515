// The start: registers the scenes and prefabs, loads "Login", runs frames and reads typed commands from standard input.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    // Scene helpers extend this class in Host/Scenes/*.cs by giving the partial methods a body.
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            RegisterPrefabs();
            RegisterLogin();
            RegisterMain();
            RegisterBattle();
        }

        static partial void RegisterPrefabs();
        static partial void RegisterLogin();
        static partial void RegisterMain();
        static partial void RegisterBattle();
    }

    public static class Program
    {
        // Options: --data DIR, --prefs FILE (or env PLAYERPREFS_FILE).
        // The game server's address is read by the game's NetWriter from env GAME_SERVER.
        public static int Main(string[] args)
        {
            string data = null;
            string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data") data = args[++i];
                else if (args[i] == "--prefs") prefs = args[++i];
            }
            Start(string.IsNullOrEmpty(data) ? FindDataFolder() : data,
                  string.IsNullOrEmpty(prefs) ? Path.Combine(Path.GetTempPath(), "game-playerprefs.txt") : prefs);
            Commands.Run(Console.In, Console.Out);
            return 0;
        }

        // Sets the engine's folders, registers everything, loads "Login" and runs its first frames.
        public static void Start(string dataPath, string playerPrefsPath)
        {
            EngineHost.DataPath = dataPath;
            EngineHost.PlayerPrefsPath = playerPrefsPath;
            Scenes.RegisterAll();
            EngineHost.LoadScene("Login");
            for (int i = 0; i < 3; i++)
            {
                Commands.Frame();
            }
        }

        // The repository's Data/ folder: up from the build until a folder holds Program.sln.
        public static string FindDataFolder()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "Program.sln")))
                {
                    return Path.Combine(dir.FullName, "Data");
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Data");
        }
    }
}
