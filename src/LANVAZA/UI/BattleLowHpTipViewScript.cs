/*
 * Pulses a full-screen low-health border. OnTrigger_LowHpTriggerInfo queues messages, and each
 * step drops one of them. A step that finds the queue empty hides the view, so the border stays
 * only while low-health messages keep arriving at least once per step. While the view is active,
 * uiAction sets the border alpha on a 2000 triangle wave.
 */
using UnityEngine;
using UnityEngine.UI;

using GameFramework;

namespace LANVAZA.UI
{
    /// <summary>
    /// 血量过低警报
    /// </summary>
    public class BattleLowHpTipViewScript : BattleTipViewScriptBase
    {
        private Image lowHpImage;
        public BattleLowHpTipViewScript()
        {
            
        }

        public override void Awake(CustomView view)
        {
            base.Awake(view);
            lowHpImage = uiGameObject.transform.Find("FullScreen/Border").GetComponent<Image>();
            stepInfo = new CharacterStepInfo("Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_LowHpTip.prefab", OnStepUpdate);
            stepInfo.Init();

            // A very large timeout, so the empty-queue check, not uiAction, normally hides the
            // view.
            durationTime = 10000000;
        }

        private void OnStepUpdate(int stepTime, int timeSinceInit, int accumulatedTime)
        {
            if (infosQueue.Count > 0)
            {
                //推出内容
                infosQueue.Dequeue();
            }
            else
            {
                uiGameObject.SetActive(false);
            }

            if (uiGameObject.activeSelf)
            {
                uiAction(stepTime);
            }
        }

        protected override void uiAction(long delta)
        {
            //播放时间段：2000ms
            deltaTime += delta;
            if (deltaTime >= durationTime)
            {
                uiGameObject.SetActive(false);
                deltaTime = 0;
            }
            else
            {
                int animationDuration = 2000;

                // With the 2000 period, deltaTime 500 gives 500/1000 = 0.5, 1000 gives
                // (2000-1000)/1000 = 1.0 and 1500 gives 0.5, which makes one full fade in and out
                // every 2000.
                float alpha = (float)(deltaTime % animationDuration >= animationDuration / 2 ? animationDuration - deltaTime % animationDuration : deltaTime % animationDuration) / (animationDuration / 2);

                lowHpImage.color = new Color(lowHpImage.color.r, lowHpImage.color.g, lowHpImage.color.b, alpha);
            }            
        }

        public void OnTrigger_LowHpTriggerInfo(CustomView view, IMessage message)
        {
            AddInfoToList(message.Body);
        }
    }
}
