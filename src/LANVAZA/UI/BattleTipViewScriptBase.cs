/*
 * Base class for battle tip views that are hidden rather than destroyed. Awake binds the view's
 * GameObject and hides it. Subclasses queue message bodies through AddInfoToList, drain infosQueue
 * from their own step callbacks, and add step time to deltaTime in uiAction until it reaches
 * durationTime.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using GameFramework;

namespace LANVAZA.UI
{
    //提示界面脚本基类（不可销毁,仅为隐藏）
    public class BattleTipViewScriptBase
    {
        protected GameObject uiGameObject;

        /// <summary>
        /// Step time accumulated since the tip was last shown or reset.
        /// </summary>
        protected long deltaTime = 0;

        protected CharacterStepInfo stepInfo;

        //信息队列
        protected Queue<object> infosQueue = new Queue<object>();

        //持续时间
        protected long durationTime = 2000;

        public BattleTipViewScriptBase()
        {

        }

        public virtual void Awake(CustomView view)
        {
            // Subclasses call this first in their Awake, because their lookups and step callbacks
            // use uiGameObject.
            uiGameObject = view.gameObject;
            uiGameObject.SetActive(false);
        }

        protected virtual void OnTimerUpdate()
        {

        }

        protected void AddInfoToList(object message)
        {
            infosQueue.Enqueue(message);
        }

        /// <summary>
        /// 界面动作
        /// </summary>
        protected virtual void uiAction(long stepTime)
        {

        }
    }
}
