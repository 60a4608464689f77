/*
 * Forwards a seat's loading progress to the UpdateLoadingProgress command for every reply,
 * whatever code holds.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_team_room_loading_progress : TcpReceiveMsgLANVAZA
    {
        public int seat_id;
        public int progress;
        public int code;
        public s2c_team_room_loading_progress()
        {
        }

        public override bool ProcessAction()
        {
            Facade.Instance.SendMessageCommand("UpdateLoadingProgress", seat_id, progress);

            return true;
        }
    }
}
