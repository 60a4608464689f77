/*
 * Holds a character's trigger infos and, on each CheckTrigger call, fires every one whose OnCheck
 * passes, in array order.
 */
using UnityEngine;
using DG.Tweening;
using GameFramework;

namespace LANVAZA
{
    public class CharacterTriggerLANVAZA 
    {
        protected CharacterLANVAZA character;
        protected TriggerInfoLANVAZA[] triggerInfos;

        public virtual void Init(CharacterLANVAZA character)
        {
            this.character = character;
        }

        /// <summary>
        /// Replaces the whole set; null leaves CheckTrigger doing nothing.
        /// </summary>
        public virtual void SetTriggerInfos(params TriggerInfoLANVAZA[] triggerInfos)
        {
            this.triggerInfos = triggerInfos;
        }

        public virtual void CheckTrigger(int lockstepTurnLength)
        {
            if (triggerInfos == null)
            {
                return;
            }
            for (int i = 0; i < triggerInfos.Length; i++)
            {
                // Each trigger is checked and fired before the next one is checked.
                if (triggerInfos[i].OnCheck(character, lockstepTurnLength))
                {
                    triggerInfos[i].OnTrigger(character);
                }
            }
        }
    }
}
