// One connection to the game server. The game only hands it back (TryReconnect, the send invokes);
// TcpSocketManager owns the socket and its state.
using System.Net.Sockets;

namespace UnitySocket
{
    public class TcpSocketUserToken
    {
        internal Socket Socket;
        internal bool Open;     // connected
        internal bool Ready;    // the game took the connection (ConnectCompleted / ReconnectCompleted)
        internal bool Closed;   // closed by us or lost; never used again

        // A fresh socket for each connect attempt; null once closed.
        internal Socket NewSocket()
        {
            lock (this)
            {
                if (Closed)
                {
                    return null;
                }
                if (Socket != null) Socket.Dispose();
                Socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
                return Socket;
            }
        }

        internal void Close()
        {
            lock (this)
            {
                Closed = true;
                Open = Ready = false;
                if (Socket != null) Socket.Dispose();
            }
        }
    }
}
