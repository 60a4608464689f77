/*
 * Shows a pulsing edge arrow toward the wall the player is near, using one of four images for top,
 * bottom, left and right. OnTrigger_CloseToWallTriggerInfo queues wall messages, and each step
 * consumes one of them. Each consumed message hides all arrows, shows the one its direction index
 * selects and activates the view. A step with nothing queued hides the whole view. While the view
 * is active, uiAction fades every arrow with the same triangle-wave alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using GameFramework;
using System;

namespace LANVAZA.UI
{
    /// <summary>
    /// 靠墙
    /// </summary>
    public class BattleCloseToWallTipViewScript : BattleTipViewScriptBase
    {
        //方位：上下左右
        private List<Image> tipImages = new List<Image>(4);

        /// <summary>
        /// Pulse period in step-time units, shared by all four arrows.
        /// </summary>
        static int animationDuration = 1000;

        public BattleCloseToWallTipViewScript()
        {
            
        }

        public override void Awake(CustomView view)
        {
            base.Awake(view);
            stepInfo = new CharacterStepInfo("Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_CloseToWallTip.prefab", OnStepUpdate);
            stepInfo.Init();

            // List.Insert needs each index to be no larger than the list's current count, so these
            // enum values and this call order together decide which slot each arrow lands in.
            tipImages.Insert((int)CloseToWallDir.Top_Tip, uiGameObject.transform.Find("Top/TopTip").GetComponent<Image>());
            tipImages.Insert((int)CloseToWallDir.Bottom_Tip, uiGameObject.transform.Find("Bottom/BottomTip").GetComponent<Image>());
            tipImages.Insert((int)CloseToWallDir.Left_Tip, uiGameObject.transform.Find("Center/LeftTip").GetComponent<Image>());
            tipImages.Insert((int)CloseToWallDir.Right_Tip, uiGameObject.transform.Find("Center/RightTip").GetComponent<Image>());

            foreach (var tipImage in tipImages)
            {
                tipImage.gameObject.SetActive(false);
            }

            // A very large timeout, so in practice the empty-queue branch of OnStepUpdate hides
            // the view, not uiAction.
            durationTime = 10000000;
        }

        private void OnStepUpdate(int stepTime, int timeSinceInit, int accumulatedTime)
        {
            if (infosQueue.Count > 0)
            {
                //推出内容后并更新 其余的不可见
                //item1 = Vector3  item2= int相对于三维空间的方向
                List<object> param = infosQueue.Dequeue() as List<object>;

                foreach (var tipImage in tipImages)
                {
                    tipImage.gameObject.SetActive(false);
                }

                // Element 1 of the message holds the direction index. An index of 4 or more leaves
                // all arrows hidden but still activates the view.
                if (Convert.ToInt32(param[1]) < tipImages.Count)
                {
                    tipImages[Convert.ToInt32(param[1])].gameObject.SetActive(true);
                }
                
                uiGameObject.SetActive(true);
            }
            else
            {
                // deltaTime is not reset here, so the pulse phase carries on from where it stopped
                // the next time the view appears.
                uiGameObject.SetActive(false);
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
                foreach (var tipImage in tipImages)
                {
                    // Every arrow gets the same value: in the 1000 period, deltaTime 250 gives
                    // 250/500 = 0.5 and 600 gives (1000-600)/500 = 0.8.
                    float alpha = (float)(deltaTime % animationDuration >= animationDuration / 2 ? animationDuration - deltaTime % animationDuration : deltaTime % animationDuration) / (animationDuration / 2);

                    tipImage.color = new Color(tipImage.color.r, tipImage.color.g, tipImage.color.b, alpha);
                }
            }                      
        }

        public void OnTrigger_CloseToWallTriggerInfo(CustomView view, IMessage message)
        {
            AddInfoToList(message.Body);
        }
    }
}
