/*
 * Shows a kill announcement for 2000 of step time per message. OnTrigger_KillTriggerInfo queues
 * the message body. Each step takes at most one queued item, formats it into the text, restarts
 * the timer and activates the view. uiAction hides the view once the timer passes durationTime.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using GameFramework;

namespace LANVAZA.UI
{    
    /// <summary>
    /// 击杀目标后效果
    /// </summary>
    public class BattleKillTipViewScript : BattleTipViewScriptBase
    {
        Text text;

        public BattleKillTipViewScript()
        {
            
        }

        public override void Awake(CustomView view)
        {
            base.Awake(view);
            stepInfo = new CharacterStepInfo("Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_KillTip.prefab", OnStepUpdate);
            stepInfo.Init();

            text = view.transform.Find("Top/Text").GetComponent<Text>();
        }

        private void OnStepUpdate(int stepTime, int timeSinceInit, int accumulatedTime)
        {
            if (infosQueue.Count > 0)
            {
                // The body must be a List<object> with at least three entries: element 0 is the
                // format string, and elements 1 and 2 fill its placeholders.
                List<object> param = infosQueue.Dequeue() as List<object>;

                //[播报类型，击杀玩家，被击杀玩家]
                text.text = string.Format(param[0] as string, param[1] as string, param[2] as string);

                // Restarting the timer gives each new kill the full display time. When several are
                // queued, each shows for one step and the last one stays.
                deltaTime = 0;

                if (!uiGameObject.activeSelf)
                {
                    uiGameObject.SetActive(true);
                }
            }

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

        public void OnTrigger_KillTriggerInfo(CustomView view, IMessage message)
        {
            AddInfoToList(message.Body);
        }

    }
}
