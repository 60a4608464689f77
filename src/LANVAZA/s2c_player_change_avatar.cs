/*
 * On code 200, closes the avatar picker, shows a success message box and requests the player
 * profile again; other codes do nothing.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_player_change_avatar : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_player_change_avatar()
        {
        }

        public override bool ProcessAction()
        {
            switch (code)
            {
                case 200:
                    Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/PlayerInfo/Resources/PlayerInfo/UI_PlayerAvatar.prefab", true);
                    Singleton<UIManager>.Instance.OpenMessageBox("修改成功", "确定", () => { Singleton<UIManager>.Instance.CloseMessageBox(); });
                    TcpSendMsgFunc.SendPlayerProfile();
                    break;
                default:
                    break;
            }

            return true;
        }
    }
}
