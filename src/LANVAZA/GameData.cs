/*
 * Holds the state that all the game states share: the account name, a logical screen size, and one
 * data object each for login, main menu, battle and report. Everything is static, so the objects
 * live for the whole run. Each state reads what an earlier one wrote, for example the battle mode
 * that the report screen uses. The static constructor runs on first access and fills in the screen
 * size and all four state objects, so none of them starts out null.
 */
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class GameData
    {
        public static string userAccount { get; set; }

        public static int ScreenWidth { get; set; }
        
        public static int ScreenHeight { get; set; }

        public static LoginStateData LoginStateData { get; set; }

        public static MainMenuStateData MainMenuStateData { get; set; }

        public static BattleStateData BattleStateData { get; set; }
        
        public static ReportStateData ReportStateData { get; set; }
        
        static GameData()
        {
            ScreenWidth = 1920;
            // The width is fixed at 1920 and the height is scaled to the real screen's aspect
            // ratio. Multiplying before dividing keeps integer precision: a 1280x720 screen gives
            // 1920*720/1280 = 1080, and a 2340x1080 screen gives 886 after truncation.
            ScreenHeight = GameData.ScreenWidth * Screen.height / Screen.width;

            LoginStateData = new LoginStateData();
            MainMenuStateData = new MainMenuStateData();
            BattleStateData = new BattleStateData();
            ReportStateData = new ReportStateData();
        }
    }

    public class LoginStateData
    {
        
    }

    public class MainMenuStateData
    {
        public TaskInfo[] TaskInfos;
        public int ChatColdDwon;
        public bool isNoticeHasShow;

        public ActivityProfile[] ActivityProfiles;
        public int Reduce_award_time;
        public bool isTfarePrepareUIOpen;
        
        public bool isJoinTfareGame;
        public bool TfareGameResult;
        public int TfareGameLeftTeamNum;

        /// <summary>
        /// GameStateMainMenu's loading coroutine clears this flag at start and sets it only after
        /// the bar reaches 1 and the loading UI is closed.
        /// </summary>
        public bool loadingCompleted { get; set; }
        public BattleMode MatchingBattleMode { get; set; }
    }

    public class BattleStateData
    {
        public PlayerFightInfo[] BattleSeats;

        public bool loadingCompleted { get; set; }

        public Dictionary<int, StepAction[]> ReconnectActions = new Dictionary<int, StepAction[]>();

        public bool IsReconn { get; set; }

        /// <summary>
        /// GameStateReport reads this to choose the report screen.
        /// </summary>
        public BattleMode BattleMode { get; set; }

        /// <summary>
        /// GameStateReport.Exit destroys this object and sets the property back to null.
        /// </summary>
        public GameObject BattleRoot { get; set; }

        public Dictionary<string, GameObject> WeatherCache;

        public int SelfSeatId { get; set; }

        public int BattleSeed { get; set; }

        public int GvoiceRoomId { get; set; }

        public Dictionary<Character, LANVAZA.UI.BattleChaosLeaderBoardInfo> LeaderBoardInfoMap = new Dictionary<Character, UI.BattleChaosLeaderBoardInfo>();

    }




    public class ReportStateData
    {

    }
}
