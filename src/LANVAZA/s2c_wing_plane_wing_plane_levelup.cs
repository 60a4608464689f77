/*
 * Handles the server's wing-plane level-up reply. Each known failure code opens a message box with
 * a single confirm button that closes it. Code 200 refreshes the view, opens the level-up screen
 * and passes that screen the id and level.
 */
using UnityEngine;

namespace LANVAZA
{
    public class s2c_wing_plane_wing_plane_levelup : TcpReceiveMsgLANVAZA
    {
        public int id;
        public int level;
        public int code;

        public override bool ProcessAction()
        {
            switch (code)
            {
            // The message texts map as follows: 302 is not enough gold, 0 is not enough diamonds,
            // 2 means this wing plane is not owned, and 3 means it is already at max level.
            case 302:
                GameFramework.Singleton<GameFramework.UIManager>.Instance.OpenMessageBox("金币不足", "确认", GameFramework.Singleton<GameFramework.UIManager>.Instance.CloseMessageBox);
                break;
            case 0:
                GameFramework.Singleton<GameFramework.UIManager>.Instance.OpenMessageBox("钻石不足", "确认", GameFramework.Singleton<GameFramework.UIManager>.Instance.CloseMessageBox);
                break;
            case 2:
                GameFramework.Singleton<GameFramework.UIManager>.Instance.OpenMessageBox("未拥有此僚机", "确认", GameFramework.Singleton<GameFramework.UIManager>.Instance.CloseMessageBox);
                break;
            case 3:
                GameFramework.Singleton<GameFramework.UIManager>.Instance.OpenMessageBox("飞机已是最高等级", "确认", GameFramework.Singleton<GameFramework.UIManager>.Instance.CloseMessageBox);
                break;
            case 200:
                Facade.Instance.SendMessageCommand("RefreshCurView", null);
                GameFramework.Singleton<GameFramework.UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/WingPlane/Resources/WingPlane/UI_WingPlanes_LevelUp.prefab", false);
                // The id and level go out as a two-element object array with id first, so any
                // listener must unpack them in that order.
                Facade.Instance.SendMessageCommand("InitLevelUpData", new object[] { this.id, this.level });
                break;
            // Any unlisted code gives the player no feedback, and the handler still returns true.
            default:
                break;
            }

            return true;
        }
    }
}
