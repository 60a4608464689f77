/*
 * On code 200, closes the battle wait panel; any other code leaves it open and changes nothing.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_team_room_get_out_wait_room : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_team_room_get_out_wait_room()
        {
        }

        public override bool ProcessAction()
        {
            if (code == 200)
            {
                Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_BattleWait.prefab", true);
            }
            return true;
        }
    }
}
