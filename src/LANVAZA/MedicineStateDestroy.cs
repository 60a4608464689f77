/*
 * Removed state of a pickup: it hides the item, rolls the next one, and either deletes the object
 * or waits out respawnTime before returning to Born.
 */
namespace LANVAZA
{
    using GameFramework;
    using UnityEngine;

    public class MedicineStateDestroy : CharacterStateBase
    {
        public Medicine Character
        {
            get
            {
                return this.character as Medicine;
            }
        }

        public MedicineData CharacterData
        {
            get
            {
                return this.character.CharacterData as MedicineData;
            }
        }

        public override bool OnEnter()
        {
            this.character.NotifyEvent("CHARACTER_DIE", null);

            // DIE is raised first so the sprite and collider are gone before the roll clears the
            // current data.
            if (!this.CharacterData.Respawn())
            {
                Object.Destroy(this.character.gameObject);
            }

            return true;
        }

        public override void OnStep(int lockstepTurnLength)
        {
            // 固定不可重生物品
            if (this.CharacterData.dropOutInfo == null)
            {
                // Items without a drop table are deleted in OnEnter, so there is no timer to run.
                return;
            }

            this.CharacterData.stageTime += lockstepTurnLength;

            if (this.CharacterData.stageTime > this.CharacterData.respawnTime)
            {
                this.CharacterData.stageTime = 0;

                // Born is entered only when the last roll produced data; otherwise the timer just
                // restarts.
                if (this.CharacterData.medicineData != null)
                {
                    this.Character.SetNextState(typeof(MedicineStateBorn).Name);
                }
            }
        }
    }
}
