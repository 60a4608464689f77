// Stand-in for the game's servers: starts the center service (HTTP) and the game server (TCP) on loopback.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Servers
{
    /*
     * Servers [--center-port N] [--game-port N] [--refuse-login] [--offer FILE]...
     * Ports default to env CENTER_PORT / GAME_PORT, else 8003 / 9001. --offer puts FILE in the download
     * manifest. GET /admin/kick[?account=NAME] on the center kicks that account (all online ones when
     * omitted) off the game server; GET /admin/game?up=0 takes the game server down, up=1 up again;
     * GET /admin/tfare[?seconds=N] opens a bounty contest's sign-up.
     * Runs until Ctrl+C or SIGTERM.
     */
    public static class Program
    {
        public static int Main(string[] args)
        {
            int centerPort = Env("CENTER_PORT", 8003);
            int gamePort = Env("GAME_PORT", 9001);
            bool refuseLogin = false;
            var offers = new System.Collections.Generic.List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--center-port": centerPort = int.Parse(args[++i]); break;
                    case "--game-port": gamePort = int.Parse(args[++i]); break;
                    case "--refuse-login": refuseLogin = true; break;
                    case "--offer": offers.Add(args[++i]); break;
                    default:
                        Console.Error.WriteLine("usage: Servers [--center-port N] [--game-port N] [--refuse-login] [--offer FILE]...");
                        return 2;
                }
            }

            var center = new CenterServer(centerPort) { GameServerPort = gamePort, RefuseLogin = refuseLogin, Log = Console.Out };
            foreach (string file in offers) center.OfferFile(Path.GetFileName(file), File.ReadAllBytes(file));
            center.Start();
            Console.WriteLine($"center service on 127.0.0.1:{center.Port} (server list points at port {gamePort})");

            var game = new GameServer(gamePort, center) { Log = Console.Out };
            game.Start();
            center.Kick = game.Kick;
            center.GameUp = up => { if (up) game.Start(); else game.Stop(); };
            center.Tfare = game.OpenTfare;
            Console.WriteLine($"game server on 127.0.0.1:{game.Port}");

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); });
            stop.Wait();
            center.Stop();
            game.Stop();
            return 0;
        }

        private static int Env(string name, int fallback)
        {
            return int.TryParse(Environment.GetEnvironmentVariable(name), out int value) ? value : fallback;
        }
    }
}
