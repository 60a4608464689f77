// Stand-in for the game's center service: server list, account login and the download files, over HTTP.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;

namespace Servers
{
    /*
     * Paths; arguments from the query, or from a form body:
     *   GET  /server_list?game_id=1&version=beta  -> {"status":true,"data":{"records":[{id,server_name,host,port,runtime_state}]}}
     *   POST /account/login  (account=NAME)        -> {"status":true,"data":{"token":"..."}} or {"status":false,"message":"..."}
     *   GET  /download/manifest?version=beta      -> {"files":[{"name":"a.txt","size":12}]}
     *   GET  /download/file?name=a.txt            -> the file's bytes, 404 when not offered
     *   GET  /admin/kick?account=NAME             -> {"status":true,"kicked":N} (Kick; every online account without NAME)
     *   GET  /admin/game?up=0|1                   -> {"status":true,"up":false|true} (GameUp: takes the game server down or up)
     *   GET  /admin/tfare?seconds=N               -> {"status":true|false} (Tfare: opens a bounty contest's N s sign-up, default 60)
     * The client reaches it through an http_proxy, so its requests name the remote center host; the
     * prefix http://+:PORT/ takes any host name (and listens on every address of the machine).
     * One request per connection (answers carry "Connection: close").
     */
    public class CenterServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> tokenOfAccount = new Dictionary<string, string>();
        private readonly Dictionary<string, string> accountOfToken = new Dictionary<string, string>();
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

        public readonly int Port;
        // Port the records of the server list point at (the game server's).
        public int GameServerPort = 9001;
        // runtime_state of each server in the list: one under maintenance (0), one open (100).
        public int[] RuntimeStates = { 0, 100 };
        // When true every login is refused ({"status":false}).
        public bool RefuseLogin;
        // Kicks an account (null: all online) off the game server; returns how many; set by Program.
        public Func<string, int> Kick;
        // Takes the game server down (false) or up (true); set by Program.
        public Action<bool> GameUp;
        // Opens a bounty contest's sign-up for the given seconds; false while one runs; set by Program.
        public Func<int, bool> Tfare;
        // Where each request line is written, if set.
        public TextWriter Log;

        public CenterServer(int port)
        {
            Port = port;
            listener.Prefixes.Add("http://+:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnContext, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        // Offers a file in the download manifest (a later offer of the same name replaces it).
        public void OfferFile(string name, byte[] content)
        {
            lock (files)
            {
                files[name] = content;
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

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                // Stopped
                return;
            }
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            try
            {
                if (Log != null)
                {
                    Log.WriteLine("center: " + request.HttpMethod + " " + request.RawUrl);
                }
                string form = request.HasEntityBody ? new StreamReader(request.InputStream).ReadToEnd() : request.Url.Query;
                byte[] content = Handle(request.Url.AbsolutePath.TrimEnd('/'), HttpUtility.ParseQueryString(form), response);
                response.KeepAlive = false;
                response.ContentLength64 = content.Length;
                response.OutputStream.Write(content, 0, content.Length);
                response.Close();
            }
            catch (Exception e)
            {
                if (Log != null)
                {
                    Log.WriteLine("center: " + e.Message);
                }
            }
        }

        // The answer's body; sets its status and type.
        private byte[] Handle(string path, NameValueCollection args, HttpListenerResponse response)
        {
            response.ContentType = "application/json; charset=utf-8";
            switch (path)
            {
                case "/server_list":
                    return Json(new { status = true, data = new { records = ServerRecords() } });
                case "/account/login":
                    return Json(Login(args["account"]));
                case "/admin/kick":
                    return Json(new { status = Kick != null, kicked = Kick != null ? Kick(args["account"]) : 0 });
                case "/admin/game":
                    bool up = args["up"] != "0";
                    if (GameUp != null)
                    {
                        GameUp(up);
                    }
                    return Json(new { status = GameUp != null, up = up });
                case "/admin/tfare":
                    int seconds;
                    if (!int.TryParse(args["seconds"], out seconds))
                    {
                        seconds = 60;
                    }
                    return Json(new { status = Tfare != null && Tfare(seconds) });
                case "/download/manifest":
                    lock (files)
                    {
                        return Json(new { files = files.Select(f => new { name = f.Key, size = f.Value.LongLength }).ToList() });
                    }
                case "/download/file":
                    byte[] file;
                    lock (files)
                    {
                        if (files.TryGetValue(args["name"] ?? "", out file))
                        {
                            response.ContentType = "application/octet-stream";
                            return file;
                        }
                    }
                    break;
            }
            response.StatusCode = 404;
            return Json(new { status = false, message = "not found: " + path });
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
            {
                return new { status = false, message = "login refused" };
            }
            lock (tokenOfAccount)
            {
                string token;
                if (!tokenOfAccount.TryGetValue(account, out token))
                {
                    token = Guid.NewGuid().ToString("N");
                    tokenOfAccount[account] = token;
                    accountOfToken[token] = account;
                }
                return new { status = true, data = new { token = token } };
            }
        }

        private static byte[] Json(object value)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
        }
    }
}
