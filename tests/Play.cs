// Runs the game as the host does (GameMain, real-time frames, a person's clicks) against the server
// stand-ins started in-process. The engine is one per process, so the tests run one at a time.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using GameFramework;
using Host;
using LANVAZA;
using Newtonsoft.Json.Linq;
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

    // A second player on its own connection, speaking the game's protocol with the game's own message classes.
    public sealed class RawPlayer : IDisposable
    {
        private readonly TcpClient client = new TcpClient();
        private readonly Stream stream;
        private readonly Play play;
        private readonly string name;

        public RawPlayer(Play play, string account, string nickname)
        {
            this.play = play;
            name = account;
            using var http = new HttpClient(new HttpClientHandler { UseProxy = false });
            var login = http.PostAsync($"http://127.0.0.1:{play.Center.Port}/account/login",
                new FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> { ["account"] = account })).Result;
            string token = (string)JObject.Parse(login.Content.ReadAsStringAsync().Result)["data"]["token"];
            client.Connect("127.0.0.1", play.Game.Port);
            stream = client.GetStream();
            Send(new c2s_login_handshake { access_token = token });
            if (Receive<s2c_login_handshake>().code == 404)
            {
                Send(new c2s_player_create { nickname = nickname, aircraft_id = 1001 });
                Assert.Equal(200, Receive<s2c_player_create>().code);
            }
        }

        public Servers.GameServer.Account Account => play.Game.GetAccount(name);

        public void Send(TcpSendMsgLANVAZA message)
        {
            message.Encode();
            stream.Write(message.Packet, 0, message.Packet.Length);
        }

        // The next message of type T (others are skipped).
        public T Receive<T>() where T : class
        {
            client.ReceiveTimeout = 5000;
            var factory = new TcpReceiveMsgFactory();
            while (true)
            {
                byte[] head = new byte[2];
                stream.ReadExactly(head, 0, 2);
                byte[] payload = new byte[head[0] << 8 | head[1]];
                stream.ReadExactly(payload, 0, payload.Length);
                if (factory.Build(payload) is T message) return message;
            }
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
