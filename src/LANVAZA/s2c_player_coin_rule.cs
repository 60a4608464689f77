/*
 * Copies the server's reduce_award_time into MainMenuStateData, replacing any earlier value.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_player_coin_rule : TcpReceiveMsgLANVAZA
    {
        public int reduce_award_time;

        public s2c_player_coin_rule()
        {
        }

        public override bool ProcessAction()
        {
            GameData.MainMenuStateData.Reduce_award_time = reduce_award_time;
            return true;
        }
    }
}
