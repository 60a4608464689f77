/*
 * Base character for this battle mode, holding its AI, buff and trigger components behind virtual
 * accessors. Each lockstep turn it runs the base step, then buff updates, then trigger checks,
 * skipping any component that is absent. OnDisable drops all three references, so the accessors
 * return null afterward.
 */
using GameFramework;
using UnityEngine;

namespace LANVAZA {
    public class CharacterLANVAZA : Character
    {
        protected CharacterAIZFXD characterAI;

        protected CharacterBuffLANVAZA characterBuff;

        protected CharacterTriggerLANVAZA characterTrigger;

        public CharacterDataLANVAZA CharacterData
        {
            get
            {
                return this.characterData as CharacterDataLANVAZA;
            }
        }

        public virtual CharacterAIZFXD CharacterAI
        {
            get
            {
                return this.characterAI;
            }
        }

        public virtual CharacterBuffLANVAZA CharacterBuff
        {
            get
            {
                return this.characterBuff;
            }
        }

        public virtual CharacterTriggerLANVAZA CharacterTrigger
        {
            get
            {
                return this.characterTrigger;
            }
        }

        /// <summary>
        /// Alive means the data exists and currHp is above zero. ChangeCurrHp clamps HP at 0, so a
        /// dead character reads exactly 0.
        /// </summary>
        public virtual bool IsAlive
        {
            get
            {
                return this.CharacterData != null && this.CharacterData.attribute.currHp > 0;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            this.characterAI = null;
            this.characterBuff = null;
            this.characterTrigger = null;
        }

        public override void OnStep(int lockstepTurnLength)
        {
            base.OnStep(lockstepTurnLength);
            if (this.characterBuff != null)
            {
                this.characterBuff.UpdateBuff(lockstepTurnLength);
            }
            if (this.characterTrigger != null)
            {
                this.characterTrigger.CheckTrigger(lockstepTurnLength);
            }
        }
    }
}
