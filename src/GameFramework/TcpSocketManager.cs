/*
 * The game server connection. Frames are a 2-byte big-endian length and the payload, both ways.
 * Socket threads only queue work; connect results, received messages (factory Build, then
 * ProcessAction) and every game callback run in Update on the main thread, in arrival order.
 * Sends: immediate ones are written at once on an open connection; the rest wait in a queue that
 * Update flushes once the game took the connection (ConnectCompleted / ReconnectCompleted).
 * Loss: before the heartbeat runs, a lost connection is reported through the receive element's
 * OnSocketError; once it runs, the heartbeat reconnects to the last host and port and reports
 * through its own SocketCompletedInvoke / SocketErrorInvoke. A send on a lost connection calls the
 * message's SocketErrorInvoke. A failed (re)connect stops the heartbeat until StartSendHeartbeat.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnitySocket;

namespace GameFramework
{
    public class TcpSocketManager : Singleton<TcpSocketManager>
    {
        private const int ConnectTimeoutMs = 10000;

        // Work queued by socket threads for the main thread
        private readonly ConcurrentQueue<Action> mainQueue = new ConcurrentQueue<Action>();
        // Messages waiting for a connection the game took
        private readonly Queue<KeyValuePair<TcpSendMsg, byte[]>> sendQueue = new Queue<KeyValuePair<TcpSendMsg, byte[]>>();
        private ReceiveInvokeElement receiveElement;
        private TcpSendMsg heartbeat;
        private int heartbeatInterval;
        private bool heartbeatOn;
        private float heartbeatElapsed;
        private TcpSocketUserToken current;
        private string host;
        private int port;

        // A fresh start (entering the login state): drops any connection, queue and heartbeat.
        public void Init(ReceiveInvokeElement receiveElement, TcpSendMsg heartbeat, int intervalMs)
        {
            Drop();
            this.receiveElement = receiveElement;
            this.heartbeat = heartbeat;
            heartbeatInterval = intervalMs;
        }

        public void ConnectServer(string host, int port, TcpSocketInvokeElement element)
        {
            Drop();
            this.host = host;
            this.port = port;
            Connect(1, token => element.InvokeCompleted(), element.InvokeError);
        }

        // The game took the new connection: queued messages and the heartbeat may go.
        public void ConnectCompleted()
        {
            MarkReady();
        }

        public void ReconnectCompleted()
        {
            MarkReady();
        }

        public void SendMessage(TcpSendMsg msg, bool immediate)
        {
            if (!msg.Encode() || msg.Packet == null)
            {
                Debug.LogError("TcpSocketManager: cannot encode " + msg.GetType().Name);
                return;
            }
            TcpSocketUserToken token = current;
            if (token == null || token.Closed)
            {
                msg.SocketErrorInvoke(token, SocketError.NotConnected);
            }
            else if (immediate && token.Open)
            {
                Write(token, msg, msg.Packet);
            }
            else
            {
                sendQueue.Enqueue(new KeyValuePair<TcpSendMsg, byte[]>(msg, msg.Packet));
            }
        }

        public void StartSendHeartbeat()
        {
            heartbeatOn = true;
            heartbeatElapsed = 0;
        }

        // Reconnects after the connection of token failed; true when a reconnect is under way (its
        // end reaches element) or a newer connection already replaced token.
        public bool TryReconnect(TcpSocketUserToken token, TcpSocketInvokeElement element, int times)
        {
            if (token != current && current != null && !current.Closed)
            {
                return true;
            }
            return Reconnect(element, times);
        }

        // Reconnects to the last server asked for, whether or not it was ever reached.
        public bool RetryReconnect(TcpSocketInvokeElement element)
        {
            return Reconnect(element, 1);
        }

        protected override void SingletonDestroy()
        {
            Drop();
            base.SingletonDestroy();
        }

        private void Update()
        {
            Action action;
            for (int n = mainQueue.Count; n > 0 && mainQueue.TryDequeue(out action); n--)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }

            if (heartbeatOn && heartbeat != null && heartbeatInterval > 0)
            {
                heartbeatElapsed += Time.deltaTime * 1000f;
                if (heartbeatElapsed >= heartbeatInterval)
                {
                    heartbeatElapsed = 0;
                    Beat();
                }
            }

            while (sendQueue.Count > 0 && current != null && current.Ready)
            {
                KeyValuePair<TcpSendMsg, byte[]> item = sendQueue.Dequeue();
                Write(current, item.Key, item.Value);
            }
        }

        private void Beat()
        {
            TcpSocketUserToken token = current;
            if (token != null && token.Ready)
            {
                if (heartbeat.Encode() && Send(token, heartbeat.Packet) != SocketError.Success)
                {
                    heartbeatElapsed = heartbeatInterval;   // reconnect in the next frame
                }
            }
            else if (token != null && token.Closed && !string.IsNullOrEmpty(host))
            {
                // The heartbeat reconnects a lost connection on its own behalf
                TcpSendMsg msg = heartbeat;
                Connect(1, t => msg.SocketCompletedInvoke(t), error => msg.SocketErrorInvoke(token, error));
            }
        }

        private bool Reconnect(TcpSocketInvokeElement element, int times)
        {
            if (string.IsNullOrEmpty(host) || times < 1)
            {
                return false;
            }
            Connect(times, token => element.InvokeCompleted(), element.InvokeError);
            return true;
        }

        private void MarkReady()
        {
            if (current != null && current.Open)
            {
                current.Ready = true;
            }
        }

        private void Drop()
        {
            if (current != null) current.Close();
            current = null;
            sendQueue.Clear();
            heartbeatOn = false;
        }

        // Replaces the current connection with a new one to host:port (up to attempts tries).
        private void Connect(int attempts, Action<TcpSocketUserToken> completed, Action<SocketError> failed)
        {
            if (current != null) current.Close();
            TcpSocketUserToken token = current = new TcpSocketUserToken();
            Task connecting = ConnectAsync(token, host, port, attempts, completed, error =>
            {
                heartbeatOn = false;
                failed(error);
            });
        }

        private async Task ConnectAsync(TcpSocketUserToken token, string host, int port, int attempts,
            Action<TcpSocketUserToken> completed, Action<SocketError> failed)
        {
            SocketError error = SocketError.NotConnected;
            for (int i = 0; i < attempts && error != SocketError.Success; i++)
            {
                if (i > 0)
                {
                    await Task.Delay(1000);
                }
                Socket socket = token.NewSocket();
                if (socket == null)
                {
                    return;
                }
                try
                {
                    using (var cts = new CancellationTokenSource(ConnectTimeoutMs))
                    {
                        await socket.ConnectAsync(host, port, cts.Token);
                    }
                    error = SocketError.Success;
                }
                catch (SocketException e)
                {
                    error = e.SocketErrorCode;
                }
                catch (OperationCanceledException)
                {
                    error = SocketError.TimedOut;
                }
                catch (Exception)
                {
                    error = SocketError.OperationAborted;
                }
            }
            mainQueue.Enqueue(() =>
            {
                if (token.Closed || token != current)
                {
                    token.Close();
                }
                else if (error == SocketError.Success)
                {
                    token.Open = true;
                    Task receiving = ReceiveAsync(token);
                    completed(token);
                }
                else
                {
                    token.Close();
                    failed(error);
                }
            });
        }

        // Reads frames until the connection ends; each payload goes to the main thread.
        private async Task ReceiveAsync(TcpSocketUserToken token)
        {
            byte[] buffer = new byte[2 + ushort.MaxValue];   // one whole frame always fits
            int count = 0;
            SocketError error = SocketError.ConnectionReset;   // the server closed the connection
            try
            {
                while (true)
                {
                    int read = await token.Socket.ReceiveAsync(new ArraySegment<byte>(buffer, count, buffer.Length - count), SocketFlags.None);
                    if (read == 0)
                    {
                        break;
                    }
                    count += read;
                    int pos = 0;
                    while (count - pos >= 2)
                    {
                        int len = buffer[pos] << 8 | buffer[pos + 1];
                        if (count - pos - 2 < len)
                        {
                            break;
                        }
                        byte[] payload = new byte[len];
                        Buffer.BlockCopy(buffer, pos + 2, payload, 0, len);
                        pos += 2 + len;
                        mainQueue.Enqueue(() => Receive(token, payload));
                    }
                    Buffer.BlockCopy(buffer, pos, buffer, 0, count - pos);
                    count -= pos;
                }
            }
            catch (SocketException e)
            {
                error = e.SocketErrorCode;
            }
            catch (Exception)
            {
                error = SocketError.OperationAborted;
            }
            mainQueue.Enqueue(() => Lost(token, error));
        }

        private void Receive(TcpSocketUserToken token, byte[] payload)
        {
            if (token.Closed || receiveElement == null)
            {
                return;
            }
            TcpReceiveMsg msg = receiveElement.Factory.Build(payload);
            if (msg != null)
            {
                msg.ProcessAction();
            }
        }

        private void Lost(TcpSocketUserToken token, SocketError error)
        {
            if (token.Closed || token != current)
            {
                return;
            }
            token.Close();
            if (heartbeatOn)
            {
                heartbeatElapsed = heartbeatInterval;   // the heartbeat reconnects in this frame
            }
            else if (receiveElement != null)
            {
                receiveElement.InvokeError(error);
            }
        }

        private void Write(TcpSocketUserToken token, TcpSendMsg msg, byte[] packet)
        {
            SocketError error = Send(token, packet);
            if (error != SocketError.Success)
            {
                msg.SocketErrorInvoke(token, error);
            }
        }

        // Writes the whole packet; a failure closes the connection.
        private SocketError Send(TcpSocketUserToken token, byte[] packet)
        {
            try
            {
                token.Socket.Send(packet);
                return SocketError.Success;
            }
            catch (Exception e)
            {
                token.Close();
                SocketException socketError = e as SocketException;
                return socketError != null ? socketError.SocketErrorCode : SocketError.NotConnected;
            }
        }
    }
}
