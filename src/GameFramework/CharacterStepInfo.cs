/*
 * A callback run after each lockstep turn's logic: (turn length, logic ms since Init, the
 * battle's AccumulatedTime). Init registers it with the battle's CharacterManager under its key;
 * a later Init with the same key replaces the earlier one.
 */
using System;

namespace GameFramework
{
    public class CharacterStepInfo
    {
        private readonly string key;
        private readonly Action<int, int, int> onStep;
        private int timeSinceInit;

        public CharacterStepInfo(string key, Action<int, int, int> onStep)
        {
            this.key = key;
            this.onStep = onStep;
        }

        public void Init()
        {
            timeSinceInit = 0;
            CharacterManager manager = CharacterManager.Instance;
            if (manager)
            {
                manager.AddStepInfo(key, this);
            }
        }

        internal void Step(int stepTime, int accumulatedTime)
        {
            timeSinceInit += stepTime;
            if (onStep != null)
            {
                onStep(stepTime, timeSinceInit, accumulatedTime);
            }
        }
    }
}
