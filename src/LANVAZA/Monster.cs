/*
 * Runs an enemy character with a Born and a Die state, a buff container, an optional behaviour AI
 * and a model that is either a sprite or a Spine skeleton. Awake builds these parts;
 * InitCompleted, called after MonsterData has been configured, finishes the model, creates the
 * collider and enters Born. Born raises CHARACTER_LIVE, which registers the collider, and Die
 * raises CHARACTER_DIE, which removes it. The monster also acts as the caster for its skills,
 * giving them position, direction, attributes and the buff ids its hits carry.
 */
namespace LANVAZA
{
    using GameFramework;
    using System.Collections.Generic;

    public class Monster : CharacterLANVAZA, IAttackCaster, ISkillCaster
    {
        private MonsterModel characterModel;
        private CharacterCollider characterCollider;

        public MonsterData CharacterData
        {
            get
            {
                return this.characterData as MonsterData;
            }
        }

        public MonsterModel CharacterModel
        {
            get
            {
                return this.characterModel;
            }
        }

        public override bool IsAlive
        {
            get
            {
                // Every state except Die counts as alive, including the time before any state has
                // been entered.
                return this.CurrentStateName != typeof(MonsterStateDie).Name;
            }
        }

        protected override void InitStates()
        {
            base.InitStates();

            CharacterStateBase tempState;
            tempState = new MonsterStateBorn();
            this.stateMap.Add(tempState.StateName, tempState);

            tempState = new MonsterStateDie();
            this.stateMap.Add(tempState.StateName, tempState);

            foreach (var item in this.stateMap)
            {
                item.Value.Init(this);
            }
        }

        protected override void Awake()
        {
            this.characterBuff = new CharacterBuffLANVAZA();
            this.characterBuff.Init(this);

            base.characterData = new MonsterData(this);
            this.characterEvent = new CharacterEvent();

            this.characterModel = this.gameObject.AddComponent<MonsterModel>();
            this.characterModel.Init(this);

            this.InitStates();
        }

        public override void InitCompleted()
        {
            // The model is finished first because it needs modelObject from
            // MonsterData.InitModelAssets to build a Spine skeleton, so InitModelAssets must be
            // called before this.
            this.characterModel.InitCompleted();

            // 碰撞框
            this.characterCollider = new CharacterCollider(this);

            this.RegisterEvent("CHARACTER_LIVE", this.AddCollider);
            this.RegisterEvent("CHARACTER_DIE", this.RemoveCollider);

            this.SetNextState(typeof(MonsterStateBorn).Name);
        }

        protected override void OnDisable()
        {
            this.RemoveEvent("CHARACTER_LIVE", this.AddCollider);
            this.RemoveEvent("CHARACTER_DIE", this.RemoveCollider);

            base.OnDisable();

            this.characterModel = null;

            // The manager is checked because it may already be gone when the monster is disabled.
            if (Singleton<ColliderManager>.Instance)
            {
                Singleton<ColliderManager>.Instance.RemoveCollider(this.characterCollider);
            }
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

        public void SetMonsterAI(MonsterBehaviorConfig[] behaviorConfigs)
        {
            // Must be called before InitCompleted for the AI to start on the first birth, since
            // MonsterStateBorn starts it only if it exists on entry.
            this.characterAI = new CharacterAIZFXD();
            this.characterAI.Init(this, behaviorConfigs);
        }

        // ISkillCaster接口的实现
        public IntVector2 GetCasterPosition()
        {
            return this.CharacterData.position;
        }

        /// <summary>
        /// 技能类型为玩家指向
        /// </summary>
        public IntVector2 GetCasterDirection()
        {
            // Returns the direction of the slot last recorded by MonsterData.AddCastTime, so it
            // reflects the most recent cast.
            return this.CharacterData.currentSkillSlot.dir;
        }

        public BattleAttribute GetCasterAttribute()
        {
            return this.CharacterData.attribute;
        }

        public List<int> GetHitBuffIds()
        {
            List<int> result = new List<int>();
            // Matches BuffInfo21 and any subclass; each match's ids are appended in order with
            // duplicates kept, and an empty list comes back when none is active.
            List<BuffInfoLANVAZA> findResult = this.CharacterBuff.FindAll(c => c.GetType() == typeof(BuffInfo21) || c.GetType().IsSubclassOf(typeof(BuffInfo21)));
            for (int i = 0; i < findResult.Count; i++)
            {
                BuffInfo21 buffInfo = findResult[i] as BuffInfo21;
                result.AddRange(buffInfo.buffInfoIds);
            }
            return result;
        }
    }
}
