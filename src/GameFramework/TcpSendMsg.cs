// Base of every message sent to the game server: Encode fills Packet (length-framed bytes), which
// TcpSocketManager writes; it reports back through the two invokes (on the main thread).
using System.Net.Sockets;
using UnityEngine;
using UnitySocket;

namespace GameFramework
{
    public abstract class TcpSendMsg
    {
        // A property, not a field: JsonUtility.ToJson(this) must not write it.
        public byte[] Packet { get; protected set; }

        public virtual bool Encode()
        {
            return false;
        }

        // This send completed a reconnect made on its behalf (the heartbeat's, after a lost connection).
        public virtual void SocketCompletedInvoke(TcpSocketUserToken userToken)
        {
        }

        // This send failed: the connection is lost or could not be made.
        public virtual void SocketErrorInvoke(TcpSocketUserToken userToken, SocketError socketError)
        {
            Debug.LogWarningFormat("{0} not sent: {1}", GetType().Name, socketError);
        }
    }
}
