/*
 * Calls its owner back once every GameConst.TimerInterval seconds and counts the calls in
 * TimerInfo.tick; while TimerInfo.stop is set it neither counts nor calls back.
 */
using System;
using UnityEngine;

namespace GameFramework
{
    public class TimerInfo
    {
        public long tick;
        public bool stop;
    }

    public class TimerBehaviour : MonoBehaviour, ITimerBehaviour
    {
        private Action onTick;
        private float elapsed;

        public TimerInfo TimerInfo { get; private set; }

        /// <summary>
        /// name is the owner's asset path; one timer serves one view.
        /// </summary>
        public void Init(Action onTick, string name)
        {
            this.onTick = onTick;
            TimerInfo = new TimerInfo();
            elapsed = 0;
        }

        void Update()
        {
            if (TimerInfo == null || TimerInfo.stop)
            {
                return;
            }
            elapsed += Time.deltaTime;
            while (elapsed >= GameConst.TimerInterval && !TimerInfo.stop)
            {
                elapsed -= GameConst.TimerInterval;
                TimerUpdate();
            }
        }

        public void TimerUpdate()
        {
            TimerInfo.tick++;
            if (onTick != null)
            {
                onTick();
            }
        }
    }
}
