/*
 * Handles a kick from the server. For reason 0, it queues an error message box through
 * QueueOnU3DThread, and the box's button runs BackLogin. Other reasons return true with no action.
 */
using UnityEngine;
using GameFramework;
using LANVAZA.GameState;

namespace LANVAZA
{
    public class s2c_error_kick : TcpReceiveMsgLANVAZA
    {
        public int reason;

        public s2c_error_kick()
        {
        }

        public override bool ProcessAction()
        {
            if (reason == 0)
            {
                Singleton<ThreadPoolManager>.Instance.QueueOnU3DThread(null, (obj) =>
                {
                    Singleton<UIManager>.Instance.OpenMessageBox("异常数据", "确定", BackLogin);
                });
            }
            return true;
        }

        /// <summary>
        /// Performs the same teardown as the handshake handler when a battle is running: destroys
        /// the battle root, clears caches and resets the UI camera clear flags. It then switches to
        /// login in every case.
        /// </summary>
        private void BackLogin()
        {
            if (Singleton<GameStateManager>.Instance.CurrState.StateName == typeof(GameStateBattle).Name)
            {
                UnityEngine.Object.Destroy(GameData.BattleStateData.BattleRoot);
                GameData.BattleStateData.BattleRoot = null;
                LANVAZAUtil.ClearGameCache();
                Singleton<UIManager>.Instance.UICamera.clearFlags = CameraClearFlags.SolidColor;
            }
            Singleton<GameStateManager>.Instance.SetNextState(typeof(GameStateLogin).Name);
        }
    }
}
