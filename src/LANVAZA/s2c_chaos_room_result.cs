/*
 * Reacts to a chaos match result code. Code 301 opens a message box saying the match is void, and
 * its button just closes the box. Codes 1 and 200, and every other code, take no action.
 */
using UnityEngine;
using GameFramework;
using UnityEngine.Events;

namespace LANVAZA
{
    public class s2c_chaos_room_result : TcpReceiveMsgLANVAZA
    {
        public int code;

        public s2c_chaos_room_result()
        {
        }

        public override bool ProcessAction()
        {
            switch (code)
            {
                case 1:
                    break;
                case 200:
                    break;
                case 301:
                    Singleton<UIManager>.Instance.OpenMessageBox("战斗中有外挂出现，此场对局作废", "确定", () => { Singleton<UIManager>.Instance.CloseMessageBox(); });
                    break;
                default:
                    break;
            }
            return true;
        }
    }
}
