/*
 * Accepts a world chat reply; ProcessAction returns true without reading code.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_chat_world : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_chat_world()
        {
        }

        public override bool ProcessAction()
        {
            return true;
        }
    }
}
