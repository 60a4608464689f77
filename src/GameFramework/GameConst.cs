/*
 * Shared constants: target frame rate, config paths, the namespaces that scripts are looked up in
 * by name, scene object names, UI prefab asset paths, and message names.
 */
using UnityEngine;

namespace GameFramework
{
    public class GameConst
    {
        // 帧率
        public const int GameFrameRate = 60;
        
        public const string MANAGER_CONFIG_PATH = "Manager/ManagerConfig";
        public const string GAMESTATE_CONFIG_PATH = "GameState/GameStateConfig";
        /// <summary>
        /// Namespace prefix for game state script types, parallel to the UI one below.
        /// </summary>
        public const string GAMESTATE_SCRIPT_NAMESPACE = "LANVAZA.GameState";

        /// <summary>
        /// Must match the prefix that CustomView.ReflectMethod prepends to scriptName, which writes
        /// that prefix as its own literal rather than using this constant.
        /// </summary>
        public const string UI_SCRIPT_NAMESPACE = "LANVAZA.UI";
        public const string UIROOT_NAME = "UIRoot";
        public const string UICAMERA_NAME = "UICamera";
        public const string BATTLE_ROOT_NAME = "BattleRoot";
        /// <summary>
        /// Full asset paths with extension, unlike the config paths above.
        /// </summary>
        public const string UI_POPUP_BACKGROUND = "Assets/LANVAZA/UI/CommonPopup/Resources/CommonPopup/UI_Popup_Background.prefab";
        public const string UI_LOADING = "Assets/LANVAZA/UI/Loading/Resources/Loading/UI_Loading.prefab";
        public const string UI_LOADING_BACKGROUND = "Assets/LANVAZA/UI/Loading/Resources/Loading/UI_Loading_Background.prefab";
        public const string UI_MESSAGE_BOX = "Assets/LANVAZA/UI/CommonPopup/Resources/CommonPopup/UI_Message_Box.prefab";
        public const string UI_NETWORK_WAIT = "Assets/LANVAZA/UI/CommonPopup/Resources/CommonPopup/UI_NetworkWait_Mask.prefab";

        /// <summary>
        /// Message names are plain strings and must match exactly wherever they are sent or
        /// handled.
        /// </summary>
        public const string CHARACTER_NOTIFY = "CHARACTER_NOTIFY";
        public const string CHARACTER_NOTIFY_BY_ID = "CHARACTER_NOTIFY_BY_ID";

        
        /// <summary>
        /// Lockstep turn length; the two strings after it are lockstep message names.
        /// </summary>
        public const int LOCKSTEP_TURN_LENGTH = 100;
        public const string LOCKSTEP_GAME_START = "LOCKSTEP_GAME_START";
        public const string LOCKSTEP_RECIEVE_ACTIONS = "LOCKSTEP_RECIEVE_ACTIONS";

        public const int TimerInterval = 1;
    }
}
