/*
 * Forwards a seat's confirm flag to TeamRoomComfirm. Because seat_id starts at -1, a reply that
 * leaves it unset sends nothing.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_team_room_comfirm : TcpReceiveMsgLANVAZA
    {
        public bool is_comfirm;
        public int seat_id = -1;
        public s2c_team_room_comfirm()
        {
        }

        public override bool ProcessAction()
        {
            if (seat_id >= 0)
            {
                Facade.Instance.SendMessageCommand("TeamRoomComfirm", seat_id, is_comfirm);
            }

            return true;
        }
    }
}
