/*
 * Shows the start tip when OnTrigger_GameStartTriggerInfo activates the view, and hides it once
 * accumulated step time reaches the base class's default 2000, since Awake leaves durationTime
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

using GameFramework;

namespace LANVAZA.UI
{
    /// <summary>
    /// “开始”提示
    /// </summary>
    public class BattleGameStartTipViewScript : BattleTipViewScriptBase
    {
        public BattleGameStartTipViewScript()
        {

        }

        public override void Awake(CustomView view)
        {
            base.Awake(view);
            // Starts the countdown from zero. Each hide in uiAction also zeroes it, so the next
            // trigger gets the full duration.
            deltaTime = 0;
            stepInfo = new CharacterStepInfo("Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_GameStartTip.prefab", OnStepUpdate);
            stepInfo.Init();
        }

        private void OnStepUpdate(int stepTime, int timeSinceInit, int accumulatedTime)
        {
            if (uiGameObject.activeSelf)
            {
                uiAction(stepTime);
            }
        }

        protected override void uiAction(long delta)
        {
            deltaTime += delta;
            if (deltaTime >= durationTime)
            {
                uiGameObject.SetActive(false);
                deltaTime = 0;
            }
        }

        public void OnTrigger_GameStartTriggerInfo(CustomView view, IMessage message)
        {
            uiGameObject.SetActive(true);
        }
    }
}
