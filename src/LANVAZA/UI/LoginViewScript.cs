/*
 * Runs the login screen: the start button logs in to the center service with an account built from
 * the device identifier, and on success opens a TCP connection to the chosen game server. The
 * server button opens the server list popup. ChangeCurrentServer is the message hook that updates
 * the shown server name after the popup changes it.
 */
using GameFramework;
using CYNOVIA.CenterService;
using System.Net;
using UnitySocket;
using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class LoginViewScript
    {
        Button startButton, serverButton;
        CustomView loginView;

        public void Start(CustomView view)
        {
            loginView = view;
            startButton = view.transform.Find("Bottom/StartButton").GetComponent<Button>();

            startButton.onClick.AddListener(() => 
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio(@"Assets/Resources/Audios/MainMenu/click.wav");
                LoginCenter(); 
            });

            serverButton = view.transform.Find("Center/CurrentServer").GetComponent<Button>();
            serverButton.onClick.AddListener(() => {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio(@"Assets/Resources/Audios/MainMenu/click.wav");
                // Opened with the popup routine; ServerListViewScript closes it with the matching
                // close routine.
                UIManager.Instance.OpenUI("Assets/LANVAZA/UI/Login/Resources/Login/UI_ServerList.prefab", UIManager.PopUI_OpenRoutine());
                });

            SetCurrentServer();
        }

        public void OnDestroy(CustomView view)
        {
            startButton = null;
            serverButton = null;
            loginView = null;
        }

        public void ChangeCurrentServer(CustomView view, IMessage message)
        {
            SetCurrentServer();
        }

        void LoginCenter()
        {
            // The wait mask is shown before the asynchronous login so the player cannot click
            // again while it is pending.
            GameFramework.Singleton<UIManager>.Instance.OpenNetworkWaitMask();
            GameData.userAccount = SystemInfo.deviceUniqueIdentifier + "1";
            CenterService.Instance.Login(GameData.userAccount, LoginCallback);
        }

        private void LoginCallback(HttpStatusCode httpStatusCode)
        {
            // Both checks must pass: an HTTP success alone is not enough if the account data
            // reports a false status.
            if (httpStatusCode == HttpStatusCode.OK && CenterService.Instance.AccountData.status)
            {
                ServerList server = CenterService.Instance.ServerList.CurrentServer;
                TcpSocketInvokeElement tcpInvokeElement = NetInvokeFunc.GetConnectGameServiceInvokeElement();
                // The connection targets whichever server is current at callback time, as chosen
                // in the server list.
                TcpSocketManager.Instance.ConnectServer(server.host, server.port, tcpInvokeElement);
            }
            else
            {
                NetInvokeFunc.LoginCenterServiceError(httpStatusCode);
            }
        }

        void SetCurrentServer()
        {
            ServerList server = CenterService.Instance.ServerList.CurrentServer;
            // Both labels are read from the current server, so this runs at start and again
            // whenever ChangeCurrentServer arrives.
            serverButton.transform.Find("Tip").GetComponent<Text>().text = string.Format("{0} 服", server.id);
            serverButton.transform.Find("Name").GetComponent<Text>().text = server.server_name;
        }
    }
}
