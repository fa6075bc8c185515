// Stand-in for the game server: the command that starts it.
using System;
using System.Globalization;
using System.Threading;

namespace Server
{
    public static class Program
    {
        /// <summary>
        /// dotnet run --project stubs/GameServer -- [--port N] [--data DIR] [--store FILE] [--version V] [--md5key K] [--date 2024-01-01T00:00:00Z]
        /// The port defaults to GAME_SERVER's port when that is set, else 9003.
        /// </summary>
        public static void Main(string[] args)
        {
            var server = new GameServer();
            Uri setting;
            int port = Uri.TryCreate(Environment.GetEnvironmentVariable("GAME_SERVER") ?? "", UriKind.Absolute, out setting) ? setting.Port : 9003;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--port": port = int.Parse(value); break;
                    case "--data": server.DataFolder = value; break;
                    case "--store": server.StoreFile = value; break;
                    case "--version": server.Version = value; break;
                    case "--md5key": server.Md5Key = value; break;
                    case "--date": server.FixedDate = DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal); break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            server.Start(port);
            Console.WriteLine("game server on http://127.0.0.1:" + port + "/");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
        }
    }
}
