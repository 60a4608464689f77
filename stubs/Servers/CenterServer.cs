// Stand-in for the game's center service: server list, account login and the download files, over HTTP on loopback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Servers
{
    /*
     * Paths (the client reaches them through an http_proxy, so request targets come in absolute form
     * "GET http://host:port/path HTTP/1.1" as well as "/path"); arguments from the query or a form body:
     *   GET  /server_list?game_id=1&version=beta  -> {"status":true,"data":{"records":[{id,server_name,host,port,runtime_state}]}}
     *   POST /account/login  (account=NAME)        -> {"status":true,"data":{"token":"..."}} or {"status":false,"message":"..."}
     *   GET  /download/manifest?version=beta      -> {"files":[{"name":"a.txt","size":12}]}
     *   GET  /download/file?name=a.txt            -> the file's bytes, 404 when not offered
     *   GET  /admin/kick?account=NAME             -> {"status":true,"kicked":N} (Kick; every online account without NAME)
     *   GET  /admin/game?up=0|1                   -> {"status":true,"up":false|true} (GameUp: takes the game server down or up)
     *   GET  /admin/tfare?seconds=N               -> {"status":true|false} (Tfare: opens a bounty contest's N s sign-up, default 60)
     * One request per connection (answers carry "Connection: close").
     */
    public class CenterServer
    {
        private readonly TcpListener listener;
        private readonly Dictionary<string, string> tokenOfAccount = new Dictionary<string, string>();
        private readonly Dictionary<string, string> accountOfToken = new Dictionary<string, string>();
        private readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();
        private volatile bool running;

        // Port the records of the server list point at (the game server's).
        public int GameServerPort { get; set; } = 9001;
        // runtime_state of each server in the list: one under maintenance (0), one open (100).
        public int[] RuntimeStates { get; set; } = { 0, 100 };
        // When true every login is refused ({"status":false}).
        public bool RefuseLogin { get; set; }
        // Kicks an account (null: all online) off the game server; returns how many; set by Program.
        public Func<string, int> Kick { get; set; }
        // Takes the game server down (false) or up (true); set by Program.
        public Action<bool> GameUp { get; set; }
        // Opens a bounty contest's sign-up for the given seconds; false while one runs; set by Program.
        public Func<int, bool> Tfare { get; set; }
        // Where each request line is written, if set.
        public TextWriter Log { get; set; }
        // The bound port (useful when constructed with port 0).
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public CenterServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            listener.Start();
            running = true;
            Task.Run(AcceptLoop);
        }

        public void Stop()
        {
            running = false;
            listener.Stop();
        }

        // Offers a file in the download manifest (a later offer of the same name replaces it).
        public void OfferFile(string name, byte[] content)
        {
            lock (files)
            {
                files.RemoveAll(f => f.Key == name);
                files.Add(new KeyValuePair<string, byte[]>(name, content));
            }
        }

        // The game server maps the client's access token back to the account name.
        public bool TryGetAccount(string token, out string account)
        {
            lock (tokenOfAccount)
            {
                return accountOfToken.TryGetValue(token ?? "", out account);
            }
        }

        private async Task AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception) when (!running)
                {
                    return;
                }
                catch (SocketException)
                {
                    continue;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    var data = new MemoryStream();
                    var chunk = new byte[4096];
                    int headEnd;
                    while ((headEnd = IndexOfHeadEnd(data.GetBuffer(), (int)data.Length)) < 0)
                    {
                        int n = await stream.ReadAsync(chunk, 0, chunk.Length);
                        if (n == 0 || data.Length > 65536) return;
                        data.Write(chunk, 0, n);
                    }
                    string[] lines = Encoding.ASCII.GetString(data.GetBuffer(), 0, headEnd).Split("\r\n");
                    string[] request = lines[0].Split(' ');
                    if (request.Length < 3) return;
                    int length = 0;
                    foreach (string line in lines.Skip(1))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0 && line.Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                            int.TryParse(line.Substring(colon + 1).Trim(), out length);
                    }
                    while (data.Length < headEnd + 4 + length)
                    {
                        int n = await stream.ReadAsync(chunk, 0, chunk.Length);
                        if (n == 0) return;
                        data.Write(chunk, 0, n);
                    }
                    string body = Encoding.UTF8.GetString(data.GetBuffer(), headEnd + 4, length);
                    Log?.WriteLine("center: " + lines[0]);

                    // Absolute form (through a proxy) or origin form.
                    string target = request[1];
                    if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                        target = new Uri(target).PathAndQuery;
                    int mark = target.IndexOf('?');
                    string path = mark < 0 ? target : target.Substring(0, mark);
                    var args = ParseForm(mark < 0 ? "" : target.Substring(mark + 1));
                    foreach (var pair in ParseForm(body)) args[pair.Key] = pair.Value;

                    (int code, string type, byte[] content) = Handle(path.TrimEnd('/'), args);
                    string head = $"HTTP/1.1 {code} {(code == 200 ? "OK" : "Not Found")}\r\nContent-Type: {type}\r\n"
                        + $"Content-Length: {content.Length}\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    await stream.WriteAsync(headBytes, 0, headBytes.Length);
                    await stream.WriteAsync(content, 0, content.Length);
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
                {
                }
            }
        }

        private (int, string, byte[]) Handle(string path, Dictionary<string, string> args)
        {
            switch (path)
            {
                case "/server_list":
                    return Json(200, new { status = true, data = new { records = ServerRecords() } });
                case "/account/login":
                    return Json(200, Login(args.GetValueOrDefault("account")));
                case "/admin/kick":
                    return Json(200, new { status = Kick != null, kicked = Kick?.Invoke(args.GetValueOrDefault("account")) ?? 0 });
                case "/admin/game":
                    bool up = args.GetValueOrDefault("up") != "0";
                    GameUp?.Invoke(up);
                    return Json(200, new { status = GameUp != null, up });
                case "/admin/tfare":
                    return Json(200, new { status = Tfare?.Invoke(int.TryParse(args.GetValueOrDefault("seconds"), out int s) ? s : 60) == true });
                case "/download/manifest":
                    lock (files)
                    {
                        return Json(200, new { files = files.Select(f => new { name = f.Key, size = f.Value.LongLength }).ToList() });
                    }
                case "/download/file":
                    lock (files)
                    {
                        string name = args.GetValueOrDefault("name");
                        foreach (var f in files)
                        {
                            if (f.Key == name) return (200, "application/octet-stream", f.Value);
                        }
                    }
                    break;
            }
            return Json(404, new { status = false, message = "not found: " + path });
        }

        // Servers on this machine, all at the game server's port, ids from 1, named after their state.
        private object[] ServerRecords()
        {
            return RuntimeStates.Select((state, i) => (object)new
            {
                id = i + 1, server_name = state == 100 ? "Loopback" : "State " + state, host = "127.0.0.1", port = GameServerPort, runtime_state = state
            }).ToArray();
        }

        // One token per account name, kept for the life of the server.
        private object Login(string account)
        {
            if (RefuseLogin || string.IsNullOrEmpty(account))
                return new { status = false, message = "login refused" };
            lock (tokenOfAccount)
            {
                if (!tokenOfAccount.TryGetValue(account, out string token))
                {
                    token = Guid.NewGuid().ToString("N");
                    tokenOfAccount[account] = token;
                    accountOfToken[token] = account;
                }
                return new { status = true, data = new { token } };
            }
        }

        private static (int, string, byte[]) Json(int code, object value)
        {
            return (code, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));
        }

        private static Dictionary<string, string> ParseForm(string text)
        {
            var result = new Dictionary<string, string>();
            foreach (string part in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = part.IndexOf('=');
                string key = eq < 0 ? part : part.Substring(0, eq);
                string value = eq < 0 ? "" : part.Substring(eq + 1);
                result[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return result;
        }

        private static int IndexOfHeadEnd(byte[] buffer, int count)
        {
            for (int i = 0; i + 3 < count; i++)
            {
                if (buffer[i] == '\r' && buffer[i + 1] == '\n' && buffer[i + 2] == '\r' && buffer[i + 3] == '\n') return i;
            }
            return -1;
        }
    }
}
