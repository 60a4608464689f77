// Runs the game as the host does (GameMain, real-time frames, a person's clicks) against the server
// stand-ins started in-process. The engine is one per process, so the tests run one at a time.
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using GameFramework;
using Host;
using LANVAZA;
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
            Reset();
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

        /// <summary>Ends the game and starts it again, as a new process would, with the same servers; waits as Start.</summary>
        public Play Restart(string until = "UI_Login/Bottom/StartButton")
        {
            Reset();
            return Start(until);
        }

        /// <summary>
        /// From the login screen, logs in as account (the device id): creates its player with nickname
        /// (default: the account) and steps through the tutorial if it has none; waits for the main menu
        /// with its loading done. The center account is account + "1".
        /// </summary>
        public Play LogIn(string account, string nickname = null)
        {
            SystemInfo.deviceUniqueIdentifier = account;
            Click("UI_Login/Bottom/StartButton").Until(() => Shows("UI_SignUp/Bottom/ConfirmButton") || Shows("UI_MainMenu"), "sign-up or main menu");
            if (Shows("UI_SignUp"))
            {
                Person.Type("UI_SignUp/Bottom/InputField", nickname ?? account);
                Click("UI_SignUp/Bottom/ConfirmButton").Until("UI_OverView/Bottom/nextbutton");
                while (Shows("UI_OverView"))
                {
                    Click("UI_OverView/Bottom/nextbutton");
                }
            }
            return Until(() => Shows("UI_MainMenu/Top/RoleInfo/Text_Name") && !Shows("UI_Loading"), "the main menu");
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

        // Stops everything before it checks for errors: a failing test must not keep the ports for the next.
        public void Dispose()
        {
            string errors = Person.TakeErrors();
            EngineLoop.Reset();
            Game?.Stop();
            Center?.Stop();
            Assert.Equal("", errors);
        }

        // The engine and the game's own statics (profile, main-menu data) as at process start.
        private static void Reset()
        {
            EngineLoop.Reset();
            GameData.MainMenuStateData = new MainMenuStateData();
            typeof(SingletonPtr<ProfileData>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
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
