/*
 * Client of the center service over HTTP, at the address given to Initialize:
 *   GET  {center}server_list?game_id=1&version=beta -> {"status":true,"data":{"records":[ServerList...]}}
 *   POST {center}account/login, form account=..&game_id=1 -> {"status":true,"data":{"token":"..."}}
 * Requests run on a background task; the callbacks (and the update of ServerList/AccountData) run
 * on the main thread through ThreadPoolManager. No HTTP answer at all gives status code 0.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using GameFramework;
using UnityEngine;

namespace CYNOVIA.CenterService
{
    /// <summary>
    /// Initialize must run before RequestServerList or Login, as both build their address from
    /// CenterAddress; each reply replaces the whole ServerList or AccountData object.
    /// </summary>
    public class CenterService
    {
        private static CenterService instance = new CenterService();

        // HttpClient takes a proxy from the environment (http_proxy).
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private int gameId;

        public string CenterAddress { get; private set; }
        public string GameVersion { get; private set; }
        public ServerListResult ServerList { get; private set; }
        public AccountResult AccountData { get; private set; }

        public CenterService()
        {
            // The results start as empty defaults (status false, no records, empty token), so they
            // are never null before the first reply.
            ServerList = new ServerListResult();
            AccountData = new AccountResult();
        }

        public static CenterService Instance
        {
            get { return instance; }
        }

        public void Initialize(int gameId, string gameVersion, string centerAddress)
        {
            this.gameId = gameId;
            GameVersion = gameVersion;
            CenterAddress = centerAddress.EndsWith("/") ? centerAddress : centerAddress + "/";
        }

        public void RequestServerList(Action<HttpStatusCode> callback)
        {
            string query = string.Format("server_list?game_id={0}&version={1}", gameId, Uri.EscapeDataString(GameVersion));
            Send(new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(CenterAddress), query)), (code, body) =>
            {
                // The list is a new object, so a CurrentServer picked from the previous list is
                // dropped.
                ServerList = Parse<ServerListResult>(code, body);
                if (callback != null) callback(code);
            });
        }

        public void Login(string account, Action<HttpStatusCode> callback)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(CenterAddress), "account/login"));
            request.Content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "account", account == null ? "" : account },
                { "game_id", gameId.ToString() }
            });
            Send(request, (code, body) =>
            {
                AccountData = Parse<AccountResult>(code, body);
                if (callback != null) callback(code);
            });
        }

        public void SetCurrentServerWithID(int id)
        {
            // With no record of that id, CurrentServer becomes null.
            ServerList.CurrentServer = ServerList.data.records.Find(s => s.id == id);
        }

        // A reply that is not OK or not understood leaves status false.
        private static T Parse<T>(HttpStatusCode code, string body) where T : new()
        {
            var result = new T();
            // A non-OK code, including 0 for no answer, gives the empty default with status false.
            if (code != HttpStatusCode.OK) return result;
            try
            {
                // Fields missing from the body keep the defaults of the new object.
                JsonUtility.FromJsonOverwrite(body, result);
            }
            catch (Exception e)
            {
                Debug.Log("center service reply not understood: " + e.Message);
                // A fresh object replaces one that may have been partly filled before the failure.
                result = new T();
            }
            return result;
        }

        private static void Send(HttpRequestMessage request, Action<HttpStatusCode, string> onMainThread)
        {
            // Taken here, on the main thread: the singleton must not be created from the task.
            ThreadPoolManager pool = ThreadPoolManager.Instance;
            // The request runs on a task, so the caller returns at once, before any reply.
            Task.Run(async () =>
            {
                HttpStatusCode code;
                string body = null;
                try
                {
                    using (HttpResponseMessage response = await http.SendAsync(request))
                    {
                        code = response.StatusCode;
                        body = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception e)
                {
                    // Status code 0 marks that no HTTP answer came at all; the body carries the
                    // exception message for the log.
                    code = 0;
                    body = e.Message;
                }
                // Both the answer and the failure reach the callback only through this queue, so
                // callbacks and the result updates run on the main thread.
                pool.QueueOnU3DThread(null, state =>
                {
                    if (code == 0) Debug.Log("center service unreachable: " + body);
                    onMainThread(code, body);
                });
            });
        }
    }
}
