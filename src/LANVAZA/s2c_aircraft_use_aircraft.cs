/*
 * Handles the reply to choosing an aircraft. Only code 200 acts: it requests the player profile
 * again and broadcasts UseSuccess. Every other code is ignored and still returns true.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_aircraft_use_aircraft : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_aircraft_use_aircraft()
        {
        }

        public override bool ProcessAction()
        {
            switch (code)
            {
                case 200:
                    TcpSendMsgFunc.SendPlayerProfile();
                    Facade.Instance.SendMessageCommand("UseSuccess");
                    break;
                default:
                    break;
            }
            return true;
        }
    }
}
