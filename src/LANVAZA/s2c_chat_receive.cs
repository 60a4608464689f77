/*
 * Forwards each received chat text unchanged to listeners through the ReceviedChatMessage Facade
 * command.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_chat_receive : TcpReceiveMsgLANVAZA
    {
        public string content;

        public s2c_chat_receive()
        {
        }

        public override bool ProcessAction()
        {
            Facade.Instance.SendMessageCommand("ReceviedChatMessage", content);
            return true;
        }
    }
}
