/*
 * Ends a battle on the client: leaves the voice channel, clears the IsReconn flag that
 * s2c_fight_reconn sets, and switches to the report state.
 */
using GameFramework;
using LANVAZA.GameState;
using UnityEngine;


namespace LANVAZA
{
    public class s2c_fight_end : TcpReceiveMsgLANVAZA
    {
        public s2c_fight_end()
        {
        }

        public override bool ProcessAction()
        {
            Singleton<AgoraGamingManager>.Instance.LeaveChannel();
            GameData.BattleStateData.IsReconn = false;
            Singleton<GameStateManager>.Instance.SetNextState(typeof(GameStateReport).Name);
            return true;
        }
    }
}
