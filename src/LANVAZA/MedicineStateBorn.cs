/*
 * Active state of a pickup: it places the item, makes it live and collidable, and sends it to
 * Destroy when an Aircraft touches it.
 */
namespace LANVAZA
{
    using GameFramework;

    public class MedicineStateBorn : CharacterStateBase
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
            // Radius comes from the chosen medicine entry, so medicineData must be set before this
            // state is entered.
            this.CharacterData.radius = this.CharacterData.medicineData.radius;

            this.character.transform.localPosition = this.CharacterData.position.ToVector3();

            this.character.NotifyEvent("CHARACTER_LIVE", null);

            return true;
        }

        public override void OnStep(int lockstepTurnLength)
        {
            // The timer wraps to 0 once it passes respawnTime, e.g. respawnTime 3000 with steps of
            // 100 resets at 3100; Destroy keeps counting from whatever value is current.
            this.CharacterData.stageTime += lockstepTurnLength;

            if (this.CharacterData.stageTime > this.CharacterData.respawnTime)
            {
                this.CharacterData.stageTime = 0;
            }
        }

        public override void OnCollision(Character other)
        {
            switch (other.CharacterData.type)
            {
                case "Aircraft":
                    this.Character.SetNextState(typeof(MedicineStateDestroy).Name);
                    break;
            }
        }
    }
}
