/*
 * Runs a pickup item on the battlefield as a two-state character. Awake builds its data, event
 * channel, sprite model and the Born and Destroy states. InitCompleted, called once the data is
 * configured, creates the collider and picks the first state. The CHARACTER_LIVE and CHARACTER_DIE
 * events tie the parts together: Born raises LIVE, which shows the sprite and registers the
 * collider, and Destroy raises DIE, which hides and unregisters them.
 */
namespace LANVAZA
{
    using GameFramework;

    public class Medicine : Character
    {
        private MedicineModel characterModel;
        private CharacterCollider characterCollider;

        public MedicineData CharacterData
        {
            get
            {
                return this.characterData as MedicineData;
            }
        }

        public MedicineModel CharacterModel
        {
            get
            {
                return this.characterModel;
            }
        }

        protected override void InitStates()
        {
            base.InitStates();

            CharacterStateBase tempState;
            tempState = new MedicineStateBorn();
            this.stateMap.Add(tempState.StateName, tempState);

            tempState = new MedicineStateDestroy();
            this.stateMap.Add(tempState.StateName, tempState);

            foreach (var item in this.stateMap)
            {
                item.Value.Init(this);
            }
        }

        protected override void Awake()
        {
            // The event channel is created before the model because the model's Init immediately
            // registers listeners on this character.
            base.characterData = new MedicineData();
            this.characterEvent = new CharacterEvent();

            this.characterModel = this.gameObject.AddComponent<MedicineModel>();
            this.characterModel.Init(this);

            this.InitStates();
        }

        public override void InitCompleted()
        {
            // 碰撞框
            this.characterCollider = new CharacterCollider(this);

            // Collider registration follows the character's life cycle: LIVE adds it to the
            // ColliderManager and DIE removes it, so it takes part in collisions between a LIVE
            // and the next DIE.
            this.RegisterEvent("CHARACTER_LIVE", this.AddCollider);
            this.RegisterEvent("CHARACTER_DIE", this.RemoveCollider);

            // 随机死亡后是否掉落道具
            if (this.CharacterData.medicineData != null)
            {
                // With medicine config present the item appears at once; without it, Destroy's
                // OnEnter rolls the drop table again and deletes the object if that gives nothing.
                this.SetNextState(typeof(MedicineStateBorn).Name);
            }
            else
            {
                this.SetNextState(typeof(MedicineStateDestroy).Name);
            }
        }

        protected override void OnDisable()
        {
            this.RemoveEvent("CHARACTER_LIVE", this.AddCollider);
            this.RemoveEvent("CHARACTER_DIE", this.RemoveCollider);

            base.OnDisable();

            this.characterEvent = null;

            this.characterModel = null;

            this.characterCollider = null;
        }

        private void AddCollider(object arg)
        {
            Singleton<ColliderManager>.Instance.AddCollider(this.characterCollider);
        }

        private void RemoveCollider(object arg)
        {
            Singleton<ColliderManager>.Instance.RemoveCollider(this.characterCollider);
        }
    }
}
