// Callbacks of one connect or reconnect to the game server (run on the main thread).
using System;
using System.Net.Sockets;

namespace UnitySocket
{
    public class TcpSocketInvokeElement
    {
        public event Action OnSocketCompleted;
        public event Action<SocketError> OnSocketError;

        internal void InvokeCompleted()
        {
            if (OnSocketCompleted != null) OnSocketCompleted();
        }

        internal void InvokeError(SocketError error)
        {
            if (OnSocketError != null) OnSocketError(error);
        }
    }
}
