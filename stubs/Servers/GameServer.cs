// Stand-in for the game's game server over the game's TCP protocol (framed XXTEA JSON) on loopback,
// with per-account state in memory. This part: connections, frames and handler dispatch. The other
// parts: GameServer.Login.cs (login, accounts), .Profile.cs (account state, profiles, shared helpers),
// .Shop.cs (shop), .Tasks.cs (tasks, activities, chat), .Battle.cs (battles), .Team.cs (team fights)
// and .Tfare.cs (the bounty contest).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xxtea;

namespace Servers
{
    /*
     * Frames both ways: 2-byte big-endian length, then XXTEA.Encrypt(json, Key).
     * Client: {"name":..,"action":..,"args":{..}} ({"name":"heartbeat"} for the heartbeat).
     * Server: only the string keys name and action plus args at top level (the client's scanner breaks
     * on anything else); args is an object whose keys fill the s2c class's fields, or an array that
     * fills its field args.
     * Handlers: in any GameServer.*.cs part, a method `object M(Session session, JObject args)` marked
     * [Handler("name", "action")] (found by reflection). It runs under Gate; what it returns, if not
     * null, is sent back under the same name/action after whatever the handler pushed itself.
     * Need.Player (default) ignores the message until the session's account has a player.
     */
    public partial class GameServer
    {
        public const string Key = "TEA_KEY_PLACEHOLDER";

        public enum Need { Nothing, Account, Player }

        [AttributeUsage(AttributeTargets.Method)]
        public sealed class HandlerAttribute : Attribute
        {
            public readonly string Name;
            public readonly string Action;
            public readonly Need Need;

            public HandlerAttribute(string name, string action, Need need = Need.Player)
            {
                Name = name;
                Action = action;
                Need = need;
            }
        }

        // One client connection.
        public class Session
        {
            // Set by login/handshake; null before it and after a kick.
            public Account Account;
            internal readonly TcpClient Client;
            internal bool Closed;

            internal Session(TcpClient client)
            {
                Client = client;
            }
        }

        private TcpListener listener;
        private readonly CenterServer center;
        private readonly Dictionary<string, KeyValuePair<Need, Func<Session, JObject, object>>> handlers =
            new Dictionary<string, KeyValuePair<Need, Func<Session, JObject, object>>>();
        private readonly Dictionary<string, JToken> tables = new Dictionary<string, JToken>();
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        private readonly List<Session> sessions = new List<Session>();
        private volatile bool running;

        // Held while a handler runs; hold it to read or change accounts from another thread.
        public object Gate { get; } = new object();
        // Where each request is written, if set.
        public TextWriter Log { get; set; }
        // The bound port (useful when constructed with port 0).
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        // configDir: the config_client tables; by default beside the program (config_client/, or the
        // game's Resources/ConfigData/share/Excel/config_client/).
        public GameServer(int port, CenterServer center, string configDir = null)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            this.center = center;
            foreach (string file in Directory.GetFiles(configDir ?? FindConfigDir(), "*.json"))
            {
                tables[Path.GetFileNameWithoutExtension(file)] = JToken.Parse(File.ReadAllText(file));
            }
            foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                HandlerAttribute h = method.GetCustomAttribute<HandlerAttribute>();
                if (h != null)
                {
                    var call = (Func<Session, JObject, object>)method.CreateDelegate(typeof(Func<Session, JObject, object>), this);
                    handlers.Add(h.Name + "/" + h.Action, new KeyValuePair<Need, Func<Session, JObject, object>>(h.Need, call));
                }
            }
        }

        // Start and Stop may alternate (the server goes down and up again on the same port).
        public void Start()
        {
            if (running) return;
            listener.Start();
            running = true;
            TcpListener current = listener;
            Task.Run(() => AcceptLoop(current));
        }

        public void Stop()
        {
            if (!running) return;
            running = false;
            int port = Port;
            listener.Stop();
            listener = new TcpListener(IPAddress.Loopback, port);
            lock (Gate)
            {
                foreach (Session session in sessions.ToList())
                {
                    session.Client.Dispose();
                }
            }
        }

        public Account GetAccount(string name)
        {
            lock (Gate)
            {
                return accounts.GetValueOrDefault(name ?? "");
            }
        }

        // Sends error/kick to the account's live session (every online account when account is empty)
        // and detaches it; the client goes back to login and drops the connection itself.
        public int Kick(string account)
        {
            lock (Gate)
            {
                List<Session> online = accounts.Values
                    .Where(a => a.Session != null && (string.IsNullOrEmpty(account) || a.Name == account))
                    .Select(a => a.Session).ToList();
                online.ForEach(KickSession);
                return online.Count;
            }
        }

        public void Push(Session session, string name, string action, object args)
        {
            Send(session, Frame(name, action, args));
        }

        // Sends to every online player (those matching to, if given).
        public void Broadcast(string name, string action, object args, Func<Account, bool> to = null)
        {
            byte[] frame = Frame(name, action, args);
            lock (Gate)
            {
                foreach (Account account in accounts.Values)
                {
                    if (account.Session != null && account.Created && (to == null || to(account)))
                    {
                        Send(account.Session, frame);
                    }
                }
            }
        }

        private void KickSession(Session session)
        {
            Push(session, "error", "kick", new { reason = 0 });
            Log?.WriteLine($"game: kicked {session.Account?.Name}");
            if (session.Account != null)
            {
                session.Account.Session = null;
                session.Account = null;
            }
        }

        // A config table: a JArray of rows, or a JObject (lanvaza_global).
        private JToken Table(string name)
        {
            return tables[name];
        }

        private JObject Row(string table, int id)
        {
            return (JObject)Table(table).FirstOrDefault(r => (int)r["id"] == id);
        }

        private static string FindConfigDir()
        {
            string baseDir = AppContext.BaseDirectory;
            foreach (string dir in new[] { Path.Combine(baseDir, "config_client"),
                Path.Combine(baseDir, "Resources", "ConfigData", "share", "Excel", "config_client") })
            {
                if (Directory.Exists(dir)) return dir;
            }
            throw new DirectoryNotFoundException("no config_client tables beside " + baseDir);
        }

        private static byte[] Frame(string name, string action, object args)
        {
            var message = new JObject { ["name"] = name, ["action"] = action ?? "" };
            if (args != null) message["args"] = JToken.FromObject(args);
            byte[] payload = XXTEA.Encrypt(message.ToString(Formatting.None), Key);
            if (payload.Length > ushort.MaxValue) throw new InvalidOperationException($"{name}/{action} too long for a frame");
            byte[] frame = new byte[payload.Length + 2];
            frame[0] = (byte)(payload.Length >> 8);
            frame[1] = (byte)payload.Length;
            payload.CopyTo(frame, 2);
            return frame;
        }

        // Never takes Gate: a failed write drops the connection and the read loop then closes the session.
        private void Send(Session session, byte[] frame)
        {
            if (session == null || session.Closed) return;
            try
            {
                lock (session)
                {
                    session.Client.GetStream().Write(frame, 0, frame.Length);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                session.Client.Dispose();
            }
        }

        private async Task AcceptLoop(TcpListener from)
        {
            while (running && from == listener)
            {
                TcpClient client;
                try
                {
                    client = await from.AcceptTcpClientAsync();
                }
                catch (Exception) when (!running || from != listener)
                {
                    return;
                }
                catch (SocketException)
                {
                    continue;
                }
                client.NoDelay = true;
                var session = new Session(client);
                lock (Gate)
                {
                    sessions.Add(session);
                }
                _ = Task.Run(() => Serve(session));
            }
        }

        private async Task Serve(Session session)
        {
            try
            {
                NetworkStream stream = session.Client.GetStream();
                byte[] head = new byte[2];
                while (running)
                {
                    await stream.ReadExactlyAsync(head, 0, 2);
                    byte[] payload = new byte[head[0] << 8 | head[1]];
                    await stream.ReadExactlyAsync(payload, 0, payload.Length);
                    Receive(session, payload);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
            lock (Gate)
            {
                session.Closed = true;
                sessions.Remove(session);
                if (session.Account?.Session == session) session.Account.Session = null;
            }
            session.Client.Dispose();
        }

        private void Receive(Session session, byte[] payload)
        {
            JObject message;
            try
            {
                message = JObject.Parse(XXTEA.DecryptToString(payload, Key) ?? "");
            }
            catch (JsonException)
            {
                Log?.WriteLine("game: undecodable frame dropped");
                return;
            }
            string name = (string)message["name"] ?? "";
            string action = (string)message["action"] ?? "";
            JObject args = message["args"] as JObject ?? new JObject();
            lock (Gate)
            {
                if (session.Closed) return;
                Account account = session.Account;
                if (name != "heartbeat") Log?.WriteLine($"game: {account?.Name ?? "-"} {name}/{action}");
                if (!handlers.TryGetValue(name + "/" + action, out var handler))
                {
                    Log?.WriteLine($"game: no handler for {name}/{action}");
                    return;
                }
                if (handler.Key == Need.Account && account == null || handler.Key == Need.Player && account?.Created != true)
                {
                    Log?.WriteLine($"game: {name}/{action} ignored: {(account == null ? "not logged in" : "no player yet")}");
                    return;
                }
                try
                {
                    object reply = handler.Value(session, args);
                    if (reply != null) Push(session, name, action, reply);
                }
                catch (Exception e)
                {
                    Log?.WriteLine($"game: {name}/{action} failed: {e}");
                }
            }
        }
    }
}
