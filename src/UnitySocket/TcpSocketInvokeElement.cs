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
            OnSocketCompleted?.Invoke();
        }

        internal void InvokeError(SocketError error)
        {
            OnSocketError?.Invoke(error);
        }
    }
}
