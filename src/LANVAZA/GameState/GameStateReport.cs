/*
 * Shows the end-of-battle report. It caches the melee and team report UIs and then opens the
 * report that matches BattleStateData.BattleMode: Team, Chaos (the melee report) or Tfare. Any
 * other mode opens nothing. Exit destroys the battle root, sets it back to null, clears the game
 * cache and sets the UI camera to clear with a solid color.
 */
using LANVAZA.GameState;
using GameFramework;

namespace LANVAZA.GameState
{
    //战报
    public class GameStateReport
    {
        public void Enter()
        {
            string[] uiNames =
            {
                LANVAZAConst.UI_ReportMeleeMode,
                LANVAZAConst.UI_ReportTeamMode
            };

            UIManager.Instance.PushUIInfoCacheAsync(uiNames, (uiInfos) =>
            {
                if (GameData.BattleStateData.BattleMode == BattleMode.Team)
                {
                            UIManager.Instance.OpenUI(LANVAZAConst.UI_ReportTeamMode);
                }
                else if (GameData.BattleStateData.BattleMode == BattleMode.Chaos)
                {
                            UIManager.Instance.OpenUI(LANVAZAConst.UI_ReportMeleeMode);
                }
                else if (GameData.BattleStateData.BattleMode == BattleMode.Tfare)
                {
                    UIManager.Instance.OpenUI(LANVAZAConst.UI_ReportTfareMode);
                }
                    
            });
        }

        public void Exit()
        {
            UnityEngine.Object.Destroy(GameData.BattleStateData.BattleRoot);
            GameData.BattleStateData.BattleRoot = null;
            LANVAZAUtil.ClearGameCache();

            UIManager.Instance.UICamera.clearFlags = UnityEngine.CameraClearFlags.SolidColor;
        }
    }
}
