/*
 * Central table of compile-time constants shared across the game: center service settings, event
 * and pool message names, buff and faction ids, award ids, and asset paths for audio, battle
 * prefabs, effects and the UI prefabs. The game states pass the UI paths as keys to
 * UIManager.OpenUI, CloseUI and PushUIInfoCacheAsync, and MusicManager receives the background
 * music path. Each path must therefore match the asset's location exactly, including the Assets
 * prefix and file extension. Because these are const, the compiler copies their values into every
 * assembly that uses them, so a change takes effect only after those callers are rebuilt.
 */
namespace LANVAZA
{
    public class LANVAZAConst
    {
        #region Consts
        // 游戏基本常量定义
        public const int LANVAZA_GAME_ID = 1;
        /// <summary>
        /// This version string, the game id above and the center server address are the three
        /// arguments that GameStateLogin.Enter passes to CenterService.Initialize.
        /// </summary>
        public const string LANVAZA_GAME_VERSION = "beta";
        public const string CENTER_SERVER_ADDRESS = "http://center.gamehost.example:8003/";
        /// <summary>
        /// GameStateLogin.Enter passes this value as the interval argument to
        /// TcpSocketManager.Init, together with a c2s_heartbeat message.
        /// </summary>
        public const int HEART_BEAT_INTERVAL = 4000;

        // 事件名称定义
        public const string JOYSTICK_DRAG = "JOYSTICK_DRAG";
        /// <summary>
        /// Each event name's value is spelled the same as its identifier. A sender and a listener
        /// therefore match only when both use the same constant or the exact same string.
        /// </summary>
        public const string JOYSTICK_MOVE = "JOYSTICK_MOVE";
        public const string JOYSTICK_STOP = "JOYSTICK_STOP";
        public const string CLICK_ATTACK = "CLICK_ATTACK";
        public const string CANCEL_ATTACK = "CANCEL_ATTACK";
        public const string CLICK_SPEEDUP = "CLICK_SPEEDUP";
        public const string CANCEL_SPEEDUP = "CANCEL_SPEEDUP";
        public const string CLICK_SKILL = "CLICK_SKILL";

        // Pool事件名称定义
        public const string POOL_BATTLE_SKIN = "POOL_BATTLE_SKIN";
        /// <summary>
        /// Pool names follow the same pattern as the event names: each value equals its identifier.
        /// </summary>
        public const string POOL_BATTLE_BULLET = "POOL_BATTLE_BULLET";
        public const string POOL_BATTLE_BULLET_BOOM = "POOL_BATTLE_BULLET_BOOM";
        public const string POOL_BATTLE_MONSTER_BOOM = "POOL_BATTLE_MONSTER_BOOM";
        public const string POOL_BATTLE_AIRCRAFT_BOOM = "POOL_BATTLE_AIRCRAFT_BOOM";


        // 角色相关事件
        public const string CHARACTER_DIE = "CHARACTER_DIE";
        /// <summary>
        /// Character events run in pairs such as DIE/LIVE and HIDE_MODEL/SHOW_MODEL, and each pair
        /// has two distinct strings.
        /// </summary>
        public const string CHARACTER_LIVE = "CHARACTER_LIVE";
        public const string CHARACTER_UPDATE_HP = "CHARACTER_UPDATE_HP";
        public const string CHARACTER_UPDATE_EXP = "CHARACTER_UPDATE_EXP";
        public const string CHARACTER_UPDATE_POSITION = "CHARACTER_UPDATE_POSITION";
        public const string CHARACTER_UPDATE_DIRECTION = "CHARACTER_UPDATE_DIRECTION";
        public const string CHARACTER_UPDATE_EULERANGLES = "CHARACTER_UPDATE_EULERANGLES";
        public const string CHARACTER_SET_BORN_POSITION = "CHARACTER_SET_BORN_POSITION";
        public const string CHARACTER_NETWORK_INPUT_DIRECTION = "CHARACTER_NETWORK_INPUT_DIRECTION";
        public const string CHARACTER_NETWORK_INPUT_ATTACK = "CHARACTER_NETWORK_INPUT_ATTACK";
        public const string CHARACTER_NETWORK_INPUT_SPEEDUP = "CHARACTER_NETWORK_INPUT_SPEEDUP";
        public const string CHARACTER_NETWORK_INPUT_SKILL = "CHARACTER_NETWORK_INPUT_SKILL";
        public const string CHARACTER_PROCESS_NEXT_ACTION = "CHARACTER_PROCESS_NEXT_ACTION";
        public const string CHARACTER_RANDOM_DATA = "CHARACTER_RANDOM_DATA";
        public const string CHARACTER_RESPAWN = "CHARACTER_RESPAWN";
        public const string CHARACTER_ATTACK_OTHER = "CHARACTER_ATTACK_OTHER";
        public const string CHARACTER_LEVEL_CHANGE = "CHARACTER_LEVEL_CHANGE";
        public const string CHARACTER_ATTRIBUTE_CHANGE = "CHARACTER_ATTRIBUTE_CHANGE";
        public const string CHARACTER_HIDE_MODEL = "CHARACTER_HIDE_MODEL";
        public const string CHARACTER_SHOW_MODEL = "CHARACTER_SHOW_MODEL";

        // 技能相关
        public const string CHARACTER_CAST_SKILL = "CHARACTER_CAST_SKILL";
        public const int LEIYU_BUFF_ID = 201;
        /// <summary>
        /// The buff ids are plain integers numbered 201 to 203, one apart.
        /// </summary>
        public const int UNCONTROL_BUFF_ID = 202;
        public const int SECKILL_BUFF_ID = 203;


        // 演出效果驱动
        public const string CHARACTER_COLLISION_WALL = "CHARACTER_COLLISION_WALL";

        // 角色的几大分类
        public const int FACTION_MONSTER = 100;
        /// <summary>
        /// The faction values are 100, 200 and 300, each 100 apart.
        /// </summary>
        public const int FACTION_MEDICINE = 200;
        public const int FACTION_WEATHER = 300;
        

        // BossBorn事件
        public const string TRIGGER_BOSS_BORN = "TRIGGER_BOSS_BORN";

        //加载游戏资源
        public const string REFRESH_CUR_VIEW = "RefreshCurView";

        // 战局排名名次奖励ID开始
        public const int CHAOSMODE_RANK_AWARD_ID_BEGIN = 0x64;

        // 战局排名团队竞技獎勵ID
        public const int TEAMMODE_WIN_AWARD_ID = 0xC8;

        //战局排名团队失败失去
        public const int TEAMMODE_LOSE_AWARD_ID = 0xC9;
        #endregion


        #region Audios
        // Audios
        public const string MAINMENU_BGM = "Assets/Resources/Audios/MainMenu/audio_bgm_mainmenu.mp3";
        /// <summary>
        /// Like MAINMENU_BGM above, the audio constants are full project paths with a file
        /// extension under a Resources folder. GameStateMainMenu passes MAINMENU_BGM to
        /// MusicManager.PlayBackgroundMusic.
        /// </summary>
        public const string MAINMENU_CLICK = "Assets/Resources/Audios/MainMenu/click.wav";
        public const string MAINMENU_BUY = "Assets/Resources/Audios/MainMenu/buy.wav";
        public const string MAINMENU_FIGHT = "Assets/Resources/Audios/MainMenu/fight.wav";
        public const string BATTLE_BGM = "Assets/Resources/Audios/Battle/audio_bgm_battle.mp3";
        public const string BATTLE_DEAD_AUDIO = "Assets/Resources/Audios/Battle/audio_dead.mp3";
        #endregion


        #region Scene
        // Battle scene
        public const string BATTLE_ROOT = "Assets/LANVAZA/Battle/Resources/Battle/BattleRoot.prefab";
        /// <summary>
        /// The character model prefabs sit in the same Battle Resources folder as BATTLE_ROOT.
        /// </summary>
        public const string AIRCRAFT_MODEL = "Assets/LANVAZA/Battle/Resources/Battle/CharacterModle/Aircraft.prefab";
        public const string MEDICINE_MODEL = "Assets/LANVAZA/Battle/Resources/Battle/CharacterModle/Medicine.prefab";
        public const string MONSTER_MODEL = "Assets/LANVAZA/Battle/Resources/Battle/CharacterModle/Monster.prefab";
        #endregion

        #region Fx
        public const string CHARACTER_BOOM_EFFECT = "Assets/FX/Resources/FX_Prefabs/FX_FJ01_Baozha.prefab";
        #endregion


        #region UIs
        // UI Achievement
        public const string UI_Achievement = "Assets/LANVAZA/UI/Achievement/Resources/Achievement/UI_Achievement.prefab";

        // UI Activity
        public const string UI_Activity = "Assets/LANVAZA/UI/Activity/Resources/Activity/UI_Activity.prefab";

        // UI Battle
        public const string UI_Battle_BeHurtTip = "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_BeHurtTip.prefab";
        /// <summary>
        /// The battle tip prefabs all live in a Tips subfolder beside the main battle UI prefabs.
        /// </summary>
        public const string UI_Battle_CloseToWallTip = "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_CloseToWallTip.prefab";
        public const string UI_Battle_GameStartTip = "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_GameStartTip.prefab";
        public const string UI_Battle_KillTip = "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_KillTip.prefab";
        public const string UI_Battle_LowHpTip = "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_LowHpTip.prefab";
        public const string UI_Battle_MonsterBornTip = "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_MonsterBornTip.prefab";
        public const string UI_Battle_MultiKillTip = "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_MultiKillTip.prefab";
        public const string UI_Battle = "Assets/LANVAZA/UI/Battle/Resources/Battle/UI_Battle.prefab";
        /// <summary>
        /// UI_Battle has two sibling prefabs, one for Chaos and one for Team.
        /// </summary>
        public const string UI_Battle_Chaos = "Assets/LANVAZA/UI/Battle/Resources/Battle/UI_Battle_Chaos.prefab";
        public const string UI_Battle_Team = "Assets/LANVAZA/UI/Battle/Resources/Battle/UI_Battle_Team.prefab";

        // UI Chat
        public const string UI_Chat = "Assets/LANVAZA/UI/Chat/Resources/Chat/UI_Chat.prefab";

        // UI CommonPopup
        public const string UI_Message_Box = "Assets/LANVAZA/UI/CommonPopup/Resources/CommonPopup/UI_Message_Box.prefab";
        /// <summary>
        /// The message box, the network wait mask and the popup background come from the same
        /// folder. The message box is what NetInvokeFunc's error handlers open, through
        /// OpenMessageBox.
        /// </summary>
        public const string UI_NetworkWait_Mask = "Assets/LANVAZA/UI/CommonPopup/Resources/CommonPopup/UI_NetworkWait_Mask.prefab";
        public const string UI_Popup_Background = "Assets/LANVAZA/UI/CommonPopup/Resources/CommonPopup/UI_Popup_Background.prefab";
        /// <summary>
        /// UI_ReceviedAward is cached in GameStateMainMenu's second, background batch.
        /// </summary>
        public const string UI_ReceviedAward = "Assets/LANVAZA/UI/CommonPopup/Resources/CommonPopup/UI_ReceviedAward.prefab";

        // UI Download
        public const string UI_Download = "Assets/LANVAZA/UI/Download/Resources/Download/UI_Download.prefab";

        // UI Hangar
        public const string UI_Hangar = "Assets/LANVAZA/UI/Hangar/Resources/Hangar/UI_Hangar.prefab";

        // UI Loading
        public const string UI_Loading = "Assets/LANVAZA/UI/Loading/Resources/Loading/UI_Loading.prefab";
        /// <summary>
        /// GameStateMainMenu.Enter opens both loading UIs with a second argument of true. Its
        /// loading coroutine closes UI_Loading the same way but leaves the background open.
        /// </summary>
        public const string UI_Loading_Background = "Assets/LANVAZA/UI/Loading/Resources/Loading/UI_Loading_Background.prefab";

        // UI Login
        public const string UI_Login = "Assets/LANVAZA/UI/Login/Resources/Login/UI_Login.prefab";
        /// <summary>
        /// GameStateLogin opens UI_Login_Background directly in the first cache callback without
        /// caching it in a batch. UI_Login opens only after the server list has been processed.
        /// </summary>
        public const string UI_Login_Background = "Assets/LANVAZA/UI/Login/Resources/Login/UI_Login_Background.prefab";
        /// <summary>
        /// UI_ServerList is cached only in the login flow's last batch, which has no callback.
        /// </summary>
        public const string UI_ServerList = "Assets/LANVAZA/UI/Login/Resources/Login/UI_ServerList.prefab";

        // UI MainMenu
        public const string UI_BattleWait = "Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_BattleWait.prefab";
        /// <summary>
        /// GameStateMainMenu.Enter caches UI_BattleWait and the two main menu prefabs in its first
        /// batch.
        /// </summary>
        public const string UI_MainMenu = "Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab";
        public const string UI_MainMenuBackground = "Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenuBackground.prefab";
        /// <summary>
        /// The two Tfare prefabs are cached in the main menu's background batch and are not opened
        /// by the shown states.
        /// </summary>
        public const string UI_Tfare_Prepare = "Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_Tfare_Prepare.prefab";
        public const string UI_Tfare_Success = "Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_Tfare_Success.prefab";

        // UI Notice
        public const string UI_Notice = "Assets/LANVAZA/UI/Notice/Resources/Notice/UI_Notice.prefab";

        // UI PlayerInfo
        public const string UI_PlayerAvatar = "Assets/LANVAZA/UI/PlayerInfo/Resources/PlayerInfo/UI_PlayerAvatar.prefab";
        public const string UI_PlayerInfo = "Assets/LANVAZA/UI/PlayerInfo/Resources/PlayerInfo/UI_PlayerInfo.prefab";
        public const string UI_Rename = "Assets/LANVAZA/UI/PlayerInfo/Resources/PlayerInfo/UI_Rename.prefab";

        // UI Report
        public const string UI_ReportMeleeMode = "Assets/LANVAZA/UI/Report/Resources/Report/UI_ReportMeleeMode.prefab";
        /// <summary>
        /// GameStateReport opens UI_ReportMeleeMode for Chaos mode, this prefab for Team mode and
        /// UI_ReportTfareMode for Tfare mode.
        /// </summary>
        public const string UI_ReportTeamMode = "Assets/LANVAZA/UI/Report/Resources/Report/UI_ReportTeamMode.prefab";
        public const string UI_ReportTfareMode = "Assets/LANVAZA/UI/Report/Resources/Report/UI_ReportTfareMode.prefab";

        // UI SignUp
        public const string UI_SignUp = "Assets/LANVAZA/UI/SignUp/Resources/SignUp/UI_SignUp.prefab";
        /// <summary>
        /// UI_OverView lives in the SignUp folder, but both the first and the last login batches
        /// cache it.
        /// </summary>
        public const string UI_OverView = "Assets/LANVAZA/UI/SignUp/Resources/SignUp/UI_OverView.prefab";

        // UI Store
        public const string UI_Store = "Assets/LANVAZA/UI/Store/Resources/Store/UI_Store.prefab";

        // UI TeamMatching
        public const string UI_TeamMatching_CancelTip = "Assets/LANVAZA/UI/TeamMatching/Resources/TeamMatching/UI_TeamMatching_CancelTip.prefab";
        /// <summary>
        /// The three team matching prefabs are cached together in the main menu's background batch.
        /// </summary>
        public const string UI_TeamMatching_Loading = "Assets/LANVAZA/UI/TeamMatching/Resources/TeamMatching/UI_TeamMatching_Loading.prefab";
        public const string UI_TeamMatching_Successful = "Assets/LANVAZA/UI/TeamMatching/Resources/TeamMatching/UI_TeamMatching_Successful.prefab";

        // UI Flyer
        public const string UI_WingPlane = "Assets/LANVAZA/UI/WingPlane/Resources/WingPlane/UI_WingPlane.prefab";
        /// <summary>
        /// UI_WingPlanes_LevelUp is cached in the main menu's background batch, while UI_WingPlane
        /// is not cached in any of the shown batches.
        /// </summary>
        public const string UI_WingPlanes_LevelUp = "Assets/LANVAZA/UI/WingPlane/Resources/WingPlane/UI_WingPlanes_LevelUp.prefab";
        #endregion
    }
}
