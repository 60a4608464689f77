/*
 * Runs the login flow, which waits on three separate jobs: the server list request, loading of the
 * login UI prefabs, and the resource download behind the download UI. Each job sets its own flag
 * when it ends and then calls ProcessServerListResponse. That method does nothing until all three
 * flags are set, so whichever job finishes last picks the server and then opens the login screen
 * or shows an error. Enter also loads config data and sets up the TCP socket manager with its
 * receive handler and heartbeat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using DG.Tweening;
using GameFramework;
using CYNOVIA.CenterService;

namespace LANVAZA.GameState
{
    public class GameStateLogin
    {
        private bool pushUIInfoCacheEnd = false;
        private bool getServerListEnd = false;
        private bool downloadEnd = false;
        private HttpStatusCode getServerListCode;

        public void Enter()
        {
            CenterService.Instance.Initialize(LANVAZAConst.LANVAZA_GAME_ID, LANVAZAConst.LANVAZA_GAME_VERSION, LANVAZAConst.CENTER_SERVER_ADDRESS);
            CenterService.Instance.RequestServerList(GetServerList);

            string[] uiNames =
            {
                LANVAZAConst.UI_Login,
                LANVAZAConst.UI_Download,
                LANVAZAConst.UI_OverView
            };

            UIManager.Instance.PushUIInfoCacheAsync(uiNames, (uiInfo) =>
            {
                UIManager.Instance.OpenUI(LANVAZAConst.UI_Login_Background);
                UIManager.Instance.OpenUI(LANVAZAConst.UI_Download);
                DownloadViewController.DownloadCompleted = DownloadCompleted;

                uiNames = new string[] { LANVAZAConst.UI_Login };
                UIManager.Instance.PushUIInfoCacheAsync(uiNames, (uiInfos) =>
                {
                    pushUIInfoCacheEnd = true;
                    // The null fills the object parameter, which ProcessServerListResponse has
                    // only to fit the QueueOnU3DThread callback; the method never reads it.
                    ProcessServerListResponse(null);

                    uiNames = new string[]
                    {
                        LANVAZAConst.UI_ServerList,
                        LANVAZAConst.UI_SignUp,
                        LANVAZAConst.UI_OverView
                    };
                    // This last batch has no callback, so the login flow does not wait for it.
                    UIManager.Instance.PushUIInfoCacheAsync(uiNames);
                    UIManager.Instance.InitGlobalUIInfoPool();
                });
            });

            ConfigData.LoadConfigData();

            var getInvokeElement = new ReceiveInvokeElement(new TcpReceiveMsgFactory());
            getInvokeElement.OnSocketError += NetInvokeFunc.ConnectGameServiceError;
            TcpSocketManager.Instance.Init(getInvokeElement, new c2s_heartbeat(), LANVAZAConst.HEART_BEAT_INTERVAL);
        }

        public void Exit()
        {
            LANVAZAUtil.ClearGameCache();
        }

        private void GetServerList(HttpStatusCode httpStatusCode)
        {
            getServerListEnd = true;
            getServerListCode = httpStatusCode;

            // Only the result is stored here. The processing is queued with QueueOnU3DThread so
            // that its UI calls run on the Unity thread.
            ThreadPoolManager.Instance.QueueOnU3DThread(null, ProcessServerListResponse);
        }

        private void DownloadCompleted()
        {
            ConfigData.LoadConfigData();
            downloadEnd = true;
            ProcessServerListResponse(null);
        }

        private void ProcessServerListResponse(object obj)
        {
            if (!pushUIInfoCacheEnd ||
                !getServerListEnd ||
                !downloadEnd) return;

            if (getServerListCode == HttpStatusCode.OK &&
                CenterService.Instance.ServerList.status)
            {
                List<ServerList> serverLists = CenterService.Instance.ServerList.data.records;
                if (serverLists != null && serverLists.Count > 0)
                {
                    serverLists.Sort((a, b) => a.id - b.id);

                    // Takes the first server in id order whose runtime_state is 100, or else the
                    // one with the highest id. With ids 1, 2, 3 and states 0, 100, 100 it picks 2;
                    // with all states 0 it picks 3.
                    ServerList curServerList = serverLists.Find((c) => c.runtime_state == 100);
                    if (curServerList == null)
                    {
                        curServerList = serverLists[serverLists.Count - 1];
                    }
                    CenterService.Instance.SetCurrentServerWithID(curServerList.id);

                    UIManager.Instance.OpenUI(LANVAZAConst.UI_Login);
                }
                else
                {
                    NetInvokeFunc.RequestServerListError(getServerListCode);
                }
            }
            else
            {
                NetInvokeFunc.RequestServerListError(getServerListCode);
            }
        }
    }
}
