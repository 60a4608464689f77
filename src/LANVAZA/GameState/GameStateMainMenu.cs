/*
 * Loads the main menu. It shows a loading screen, caches the main menu UI prefabs and moves a
 * progress bar until the cache load reports completion. When the first batch is cached, the
 * callback starts the menu music and opens the menu UIs. It then asks the server for task,
 * activity and player profiles and queues a second, larger batch of prefabs without waiting for
 * it. The progress coroutine is handed to the facade in a "StartLoading" message, and it sets
 * MainMenuStateData.loadingCompleted when it finishes.
 */
using System.Collections;
using UnityEngine;
using GameFramework;
using DG.Tweening;

namespace LANVAZA.GameState
{
    public class GameStateMainMenu
    {
        public void Enter()
        {
            UIManager.Instance.OpenUI(LANVAZAConst.UI_Loading_Background,true);
            UIManager.Instance.OpenUI(LANVAZAConst.UI_Loading,true);

            string[] uiNames =
            {
                LANVAZAConst.UI_MainMenuBackground,
                LANVAZAConst.UI_MainMenu,
                LANVAZAConst.UI_BattleWait,
                LANVAZAConst.UI_Chat
            };
            var loadingProgress = UIManager.Instance.PushUIInfoCacheAsync(uiNames, (uiInfos) =>
            {
                MusicManager.Instance.PlayBackgroundMusic(LANVAZAConst.MAINMENU_BGM);
                UIManager.Instance.OpenUI(LANVAZAConst.UI_MainMenuBackground);
                UIManager.Instance.OpenUI(LANVAZAConst.UI_MainMenu);
                UIManager.Instance.OpenUI(LANVAZAConst.UI_Chat);
                // Chat is opened and then closed straight away, so it is not left showing after
                // entry.
                UIManager.Instance.CloseUI(LANVAZAConst.UI_Chat);

                TcpSendMsgFunc.SendTaskProfile();
                TcpSendMsgFunc.SendActivityProfile();
                TcpSendMsgFunc.SendPlayerProfile();

                Resources.UnloadUnusedAssets();
                uiNames = new string[]
                {
                    LANVAZAConst.UI_Hangar,
                    LANVAZAConst.UI_PlayerInfo,
                    LANVAZAConst.UI_Rename,
                    LANVAZAConst.UI_PlayerAvatar,
                    LANVAZAConst.UI_TeamMatching_CancelTip,
                    LANVAZAConst.UI_TeamMatching_Loading,
                    LANVAZAConst.UI_TeamMatching_Successful,
                    LANVAZAConst.UI_Achievement,
                    LANVAZAConst.UI_Store,
                    LANVAZAConst.UI_Notice,
                    LANVAZAConst.UI_Tfare_Prepare,
                    LANVAZAConst.UI_Tfare_Success,
                    LANVAZAConst.UI_WingPlanes_LevelUp,
                    LANVAZAConst.UI_Activity,
                    LANVAZAConst.UI_ReceviedAward
                };
                UIManager.Instance.PushUIInfoCacheAsync(uiNames);
            });
            Facade.Instance.SendMessageCommand("StartLoading", LoadingRoutine(loadingProgress));
        }

        public void Exit()
        {
            LANVAZAUtil.ClearGameCache();
        }

        IEnumerator LoadingRoutine(IProgress asyncRequest)
        {
            GameData.MainMenuStateData.loadingCompleted = false;
            float progress = 0;
            while (progress < 1.0f)
            {
                yield return null;
                // Progress rises by at most 0.03 per frame and never passes the real load
                // progress. Even with instant loading the bar needs about 34 frames to reach 1,
                // since 33 steps give 0.99. The loop ends only once the reported progress reaches
                // 1.
                progress = Mathf.Min(asyncRequest.Progress, progress + 0.03f);
                Facade.Instance.SendMessageCommand("UpdateLoadingProgress", progress);
            }
            // One more frame passes after the bar shows full, before the loading UI closes.
            yield return null;
            UIManager.Instance.CloseUI(LANVAZAConst.UI_Loading, true);
            asyncRequest = null;
            GameData.MainMenuStateData.loadingCompleted = true;
        }
    }
}
