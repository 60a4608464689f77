/*
 * Shows the incoming-monsters tip for 3000 of accumulated step time after
 * OnTrigger_MonsterBornTriggerInfo activates the view. The timer only advances on steps where the
 * view is active, and uiAction hides the view and resets the timer.
 */
using UnityEngine;
using UnityEngine.UI;

using GameFramework;

namespace LANVAZA.UI
{
    //“小怪来袭”提示
    public class BattleMonsterBornTip : BattleTipViewScriptBase
    {
        public BattleMonsterBornTip()
        {

        }

        public override void Awake(CustomView view)
        {
            base.Awake(view);
            durationTime = 3000;
            stepInfo = new CharacterStepInfo("Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_MonsterBornTip.prefab", OnStepUpdate);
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

        public void OnTrigger_MonsterBornTriggerInfo(CustomView view, IMessage message)
        {
            // A trigger that arrives while the tip is already visible does not restart the timer,
            // so the tip keeps running out the current 3000.
            uiGameObject.SetActive(true);
        }
    }
}
