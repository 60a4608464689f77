// Runs the game as the host does (GameMain, real-time frames, a person's clicks) against the server
// stand-ins started in-process. The engine is one per process, so the tests run one at a time.
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using GameFramework;
using Host;
using Servers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class Play : IDisposable
    {
        // The game's HTTP client takes its proxy once, so the center service keeps one port.
        private static readonly int centerPort = FreePort();

        public readonly Person Person = new Person();
        public CenterServer Center;
        public GameServer Game;

        static Play()
        {
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + centerPort);
        }

        public Play(bool center = true, bool game = true)
        {
            EngineLoop.Reset();
            if (center)
            {
                Center = new CenterServer(centerPort);
                Center.Start();
                if (game)
                {
                    Game = new GameServer(0, Center);
                    Game.Start();
                    Center.GameServerPort = Game.Port;
                    Center.Kick = Game.Kick;
                }
            }
        }

        /// <summary>Starts the game as the host does and waits for the login screen (or the given view).</summary>
        public Play Start(string until = "UI_Login/Bottom/StartButton")
        {
            Person.Start();
            return Until(until);
        }

        /// <summary>Runs frames until something is active at PATH.</summary>
        public Play Until(string path, double seconds = 10)
        {
            return Until(() => Shows(path), path, seconds);
        }

        public Play Until(Func<bool> done, string what, double seconds = 10)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what + "\n" + Person.Show() + Person.TakeErrors());
                Person.Wait(0.05);
            }
            // Views that just opened run their Start in the next frame
            Person.Frame();
            return this;
        }

        public bool Shows(string path)
        {
            try
            {
                Person.Find(path);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public string Text(string path)
        {
            return Person.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }

        public Play Click(string path)
        {
            Person.Click(path);
            Person.Wait(0.05);
            return this;
        }

        public void Dispose()
        {
            Assert.Equal("", Person.TakeErrors());
            EngineLoop.Reset();
            Game?.Stop();
            Center?.Stop();
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
