// Receive side of the game server connection: the factory that builds each received message, and
// the error raised (on the main thread) when the connection is lost before the heartbeat runs.
using System;
using System.Net.Sockets;

namespace GameFramework
{
    public class ReceiveInvokeElement
    {
        internal readonly ITcpReceiveMsgFactory Factory;

        public event Action<SocketError> OnSocketError;

        public ReceiveInvokeElement(ITcpReceiveMsgFactory factory)
        {
            Factory = factory;
        }

        internal void InvokeError(SocketError error)
        {
            if (OnSocketError != null) OnSocketError(error);
        }
    }
}
