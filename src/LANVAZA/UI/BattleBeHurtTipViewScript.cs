/*
 * Shows the full-screen hurt border as one fade-in, fade-out pulse. Hit messages are queued by
 * OnTrigger_BehurtTriggerInfo. The step callback registered in Awake drops one queued message per
 * step and, while the view object is active, advances uiAction. uiAction hides the view and resets
 * the timer after 1000 of accumulated step time.
 */
using UnityEngine;
using UnityEngine.UI;

using GameFramework;

namespace LANVAZA.UI
{
    /// <summary>
    /// 被击中效果
    /// </summary>
    public class BattleBeHurtTipViewScript : BattleTipViewScriptBase
    {
        private Image beHurtImage;
        public BattleBeHurtTipViewScript()
        {

        }

        public override void Awake(CustomView view)
        {
            base.Awake(view);
            stepInfo = new CharacterStepInfo("Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_BeHurtTip.prefab", OnStepUpdate);
            stepInfo.Init();

            // The border image must exist under FullScreen/Border in the view, and its alpha is
            // the only thing the pulse changes.
            beHurtImage = uiGameObject.transform.Find("FullScreen/Border").GetComponent<Image>();
            durationTime = 1000;
        }

        private void OnStepUpdate(int stepTime, int timeSinceInit, int accumulatedTime)
        {
            // One queued hit message is discarded per step, and its contents are not used.
            if (infosQueue.Count > 0)
            {
                //推出内容              
                infosQueue.Dequeue();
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
            else
            {
                int animationDuration = 1000;

                // Triangle wave over one period: with a 1000 period, deltaTime 250 gives 250/500 =
                // 0.5, 500 gives 1.0 and 750 gives (1000-750)/500 = 0.5, so the border fades in
                // and out once before the 1000 timeout hides it.
                float alpha = (float)(deltaTime % animationDuration >= animationDuration / 2 ? animationDuration - deltaTime % animationDuration : deltaTime % animationDuration) / (animationDuration / 2);

                beHurtImage.color = new Color(beHurtImage.color.r, beHurtImage.color.g, beHurtImage.color.b, alpha);
            }
        }

        public void OnTrigger_BehurtTriggerInfo(CustomView view, IMessage message)
        {
            AddInfoToList(message.Body);
        }
    }
}
