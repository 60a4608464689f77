/*
 * Network callbacks for the center service and the game server. Error handlers open a message box
 * with a retry button. Completion handlers finish the socket manager's connect or reconnect step
 * and then send the login handshake. The two factory methods build TcpSocketInvokeElement objects
 * that wire either the connect or the reconnect completion handler, both with the same error
 * handler.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using GameFramework;
using UnitySocket;

namespace LANVAZA
{
    public class NetInvokeFunc
    {
        // 当请求服务器列表失败时
        public static void RequestServerListError(HttpStatusCode errorCode)
        {
            // The error code is not shown to the user, and the retry button only closes the box,
            // so nothing is requested again from here.
            UIManager.Instance.OpenMessageBox("请求服务器列表失败", "retry", UIManager.Instance.CloseMessageBox, string.Empty);
        }

        // 当登陆账号中心失败时
        public static void LoginCenterServiceError(HttpStatusCode errorCode)
        {
            UIManager.Instance.OpenMessageBox("无法登陆账号中心服", "retry", UIManager.Instance.CloseMessageBox, string.Empty);
        }

        // 当连接游戏服错误时
        public static void ConnectGameServiceError(SocketError errorCode)
        {
            // The dialog is posted to the Unity thread before any UI is touched. The wait mask is
            // closed after the box opens.
            ThreadPoolManager.Instance.QueueOnU3DThread(null,
                (obj) =>
                {
                    UIManager.Instance.OpenMessageBox("无法连接游戏服", "retry", RetryReconnectGameService, string.Empty);
                    UIManager.Instance.CloseNetworkWaitMask();
                });
        }

        public static void RetryReconnectGameService()
        {
            TcpSocketInvokeElement socketInvokeElement = GetReconnectGameServiceInvokeElement();
            UIManager.Instance.CloseMessageBox();
            UIManager.Instance.OpenNetworkWaitMask();

            // When RetryReconnect returns false, the same error path runs with
            // SocketError.Shutdown and reopens the retry box. Each retry therefore needs another
            // button press until one succeeds.
            if (!TcpSocketManager.Instance.RetryReconnect(socketInvokeElement))
            {
                ConnectGameServiceError(SocketError.Shutdown);
            }
        }


        // 当连接游戏服成功时
        public static void ConnectGameServiceCompleted()
        {
            TcpSocketManager.Instance.ConnectCompleted();
            TcpSendMsgFunc.SendLoginHandshake();
        }

        // 当重连游戏服成功时
        public static void ReconnectGameServiceCompleted()
        {
            TcpSocketManager.Instance.ReconnectCompleted();
            TcpSendMsgFunc.SendLoginHandshake();
        }

        // 得到连接游戏服时的回调
        public static TcpSocketInvokeElement GetConnectGameServiceInvokeElement()
        {
            TcpSocketInvokeElement ele = new TcpSocketInvokeElement();
            ele.OnSocketCompleted += ConnectGameServiceCompleted;
            ele.OnSocketError += ConnectGameServiceError;

            return ele;
        }

        // 得到重连游戏服时的回调
        public static TcpSocketInvokeElement GetReconnectGameServiceInvokeElement()
        {
            TcpSocketInvokeElement ele = new TcpSocketInvokeElement();
            ele.OnSocketCompleted += ReconnectGameServiceCompleted;
            ele.OnSocketError += ConnectGameServiceError;

            return ele;
        }
    }
}
