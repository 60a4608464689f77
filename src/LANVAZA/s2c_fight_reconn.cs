/*
 * Marks the client as rejoining a battle in progress, setting IsReconn and restoring the player's
 * own seat id from the server reply.
 */
using UnityEngine;
using System;
using GameFramework;

namespace LANVAZA
{
    [Serializable]
    public class ReconnectFightInfo
    {
        public string room_type;
        public int seat_id;
    }

    public class s2c_fight_reconn : TcpReceiveMsgLANVAZA
    {
        public string room_type;
        public int seat_id;

        public s2c_fight_reconn()
        {
        }

        public override bool ProcessAction()
        {
            GameData.BattleStateData.IsReconn = true;
            GameData.BattleStateData.SelfSeatId = seat_id;
            return true;
        }
    }
}
