/*
 * On code 200, requests the task profile again and shows a success message box; code 1 and any
 * other code are ignored.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class s2c_task_award : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_task_award()
        {
        }

        public override bool ProcessAction()
        {
            switch (code)
            {
                case 1:
                    break;
                case 200:
                    TcpSendMsgFunc.SendTaskProfile();
                    Singleton<UIManager>.Instance.OpenMessageBox("领取成功", "确定", () => { Singleton<UIManager>.Instance.CloseMessageBox(); });
                    break;
                default:
                    break;
            }
            return true;
        }
    }
}
