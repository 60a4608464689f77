/*
 * Handles the server's answer to the login handshake. For every code, heartbeats start and the
 * network wait mask closes. On 200, it asks for the game profile, leaves a battle the server no
 * longer reports, and closes a still-open battle wait panel. On 404 it opens sign-up; 401 and
 * other codes do nothing more.
 */
using UnityEngine;
using GameFramework;
using LANVAZA.GameState;

namespace LANVAZA
{
    public class s2c_login_handshake : TcpReceiveMsgLANVAZA
    {
        public int code;
        public string uuid;
        public bool in_fight;

        public s2c_login_handshake()
        {
        }

        public override bool ProcessAction()
        {
            Singleton<TcpSocketManager>.Instance.StartSendHeartbeat();
            Singleton<UIManager>.Instance.CloseNetworkWaitMask();

            switch (code)
            {
                case 200:
                    TcpSendMsgFunc.SendGameProfile();

                    // When the client is still in the battle state but in_fight is false, the
                    // battle root is destroyed, caches are cleared and the camera is reset before
                    // moving to the main menu.
                    if (!in_fight && Singleton<GameStateManager>.Instance.CurrState.StateName == typeof(GameStateBattle).Name)
                    {
                        UnityEngine.Object.Destroy(GameData.BattleStateData.BattleRoot);
                        GameData.BattleStateData.BattleRoot = null;
                        LANVAZAUtil.ClearGameCache();

                        Singleton<UIManager>.Instance.UICamera.clearFlags = CameraClearFlags.SolidColor;

                        Singleton<GameStateManager>.Instance.SetNextState(typeof(GameStateMainMenu).Name);
                    }
                    if(Singleton<UIManager>.Instance.HasOpen("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_BattleWait.prefab"))
                    {
                        Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_BattleWait.prefab",true);
                    }
                    break;
                case 401:
                    break;
                case 404:
                    Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/SignUp/Resources/SignUp/UI_SignUp.prefab");
                    break;
                default:
                    break;
            }
            return true;
        }
    }
}
