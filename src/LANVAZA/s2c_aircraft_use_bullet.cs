/*
 * Handles the reply to choosing a bullet. Code 200 broadcasts UseSuccess through Facade, other
 * codes do nothing, and the handler returns true either way.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_aircraft_use_bullet : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_aircraft_use_bullet()
        {
        }

        public override bool ProcessAction()
        {
            switch (code)
            {
                case 200:
                    Facade.Instance.SendMessageCommand("UseSuccess");
                    break;
                default:
                    break;
            }
            return true;
        }
    }
}
