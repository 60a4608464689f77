/*
 * On code 200, opens the battle wait panel and records the seat the server assigned as SelfSeatId;
 * other codes change nothing.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_chaos_room_get_in : TcpReceiveMsgLANVAZA
    {
        public int code;
        public int seat_id;

        public s2c_chaos_room_get_in()
        {
        }

        public override bool ProcessAction()
        {
            if (code == 200)
            {
                Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_BattleWait.prefab");
                GameData.BattleStateData.SelfSeatId = seat_id;
            }

            return true;
        }
    }
}
