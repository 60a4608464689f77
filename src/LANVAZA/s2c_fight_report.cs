/*
 * Subclass of TcpReceiveMsgLANVAZA whose ProcessAction override performs no work and simply
 * returns true.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_fight_report : TcpReceiveMsgLANVAZA
    {
        public s2c_fight_report()
        {
        }

        public override bool ProcessAction()
        {
            return true;
        }
    }
}
