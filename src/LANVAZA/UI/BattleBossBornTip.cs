/*
 * Shows the boss-arrival tip for 3000 of accumulated step time after OnTrigger_BossBornTriggerInfo
 * activates the view. The step callback set up in Awake only advances the timer while the view is
 * active, and uiAction hides the view and zeroes the timer once the limit is reached.
 */
using UnityEngine;
using UnityEngine.UI;

using GameFramework;

namespace LANVAZA.UI
{
    public class BattleBossBornTip : BattleTipViewScriptBase
    {
        public BattleBossBornTip()
        {

        }

        public override void Awake(CustomView view)
        {
            base.Awake(view);
            durationTime = 3000;
            stepInfo = new CharacterStepInfo("TRIGGER_BOSS_BORN", OnStepUpdate);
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

        public void OnTrigger_BossBornTriggerInfo(CustomView view, IMessage message)
        {
            // Activating a tip that is already visible does not reset deltaTime, so a repeat
            // trigger only lasts for what remains of the current 3000.
            uiGameObject.SetActive(true);
        }
    }
}
