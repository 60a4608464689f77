/*
 * Handles the reply to creating a character. On 200, it swaps the sign-up panel for the overview
 * panel. On 301, it shows a message box saying the nickname already exists and leaves sign-up
 * open. Other codes are ignored.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_player_create : TcpReceiveMsgLANVAZA
    {
        public int code;
        public s2c_player_create()
        {
        }

        public override bool ProcessAction()
        {
            switch (code)
            {
                case 200:
                    //创建角色成功
                    Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/SignUp/Resources/SignUp/UI_SignUp.prefab", true);
                    Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/SignUp/Resources/SignUp/UI_OverView.prefab");
                    break;
                case 301:
                    Singleton<UIManager>.Instance.OpenMessageBox("昵称已存在，请重新输入", "确定", () => { Singleton<UIManager>.Instance.CloseMessageBox(); });
                    break;
                default:
                    break;
            }

            return true;
        }
    }
}
