/*
 * Sets up an aircraft character and its lifecycle. Awake builds the buff, data, event, model and
 * trigger components and registers the born, live and die states. InitCompleted must come after
 * Awake: it finishes the model and creates a collider. That collider goes into ColliderManager on
 * CHARACTER_LIVE and leaves it on CHARACTER_DIE, and the aircraft then moves to the born state. As
 * attack, skill and move caster, it answers position, direction and attribute queries from its
 * AircraftData. SetSelfPlayer attaches camera and network control, and SetAircraftAI attaches AI
 * control.
 */
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class Aircraft : CharacterLANVAZA, IAttackCaster, ISkillCaster, IMoveableCharacter
    {
        private AircraftModel characterModel;
        private CharacterCollider characterCollider;

        /// <summary>
        /// Down-casts the base characterData, which Awake fills with an AircraftData, so it is
        /// usable only once Awake has run.
        /// </summary>
        public AircraftData CharacterData
        {
            get
            {
                return characterData as AircraftData;
            }
        }

        public AircraftModel CharacterModel
        {
            get
            {
                return characterModel;
            }
        }

        /// <summary>
        /// Alive means the current state is exactly the live state, so this is false throughout the
        /// born and die states.
        /// </summary>
        public override bool IsAlive
        {
            get
            {
                return CurrentStateName == typeof(AircraftStateLive).Name;
            }
        }

        /// <summary>
        /// Visible only while alive and carrying no buff whose effect type is Stealth; a single
        /// stealth buff hides the aircraft.
        /// </summary>
        public bool IsShow
        {
            get
            {
                return IsAlive && !characterBuff.Exists(delegate (BuffInfoLANVAZA c) { return c.EffectType == BuffEffectType.Stealth; });
            }
        }
       
        /// <summary>
        /// The three aircraft states are added after the base states, and then every entry in
        /// stateMap, base states included, is initialised with this character.
        /// </summary>
        protected override void InitStates()
        {
            base.InitStates();
            CharacterStateBase state = new AircraftStateBorn();
            stateMap.Add(state.StateName, state);
            state = new AircraftStateLive();
            stateMap.Add(state.StateName, state);
            state = new AircraftStateDie();
            stateMap.Add(state.StateName, state);

            // init states
            foreach (var pair in stateMap)
            {
                pair.Value.Init(this);
            }
        }

        /// <summary>
        /// Components are built in this order and InitStates runs last. characterData is created
        /// here, so CharacterData and everything that reads it work only after Awake. The model is
        /// added as a component on this GameObject.
        /// </summary>
        protected override void Awake()
        {
            // init components
            characterBuff = new CharacterBuffLANVAZA();
            characterBuff.Init(this);
            characterData = new AircraftData(this);
            characterEvent = new CharacterEvent();
            characterModel = gameObject.AddComponent<AircraftModel>();
            characterModel.Init(this);
            characterTrigger = new CharacterTriggerLANVAZA();
            characterTrigger.Init(this);
            InitStates();
        }

        /// <summary>
        /// Relies on characterModel from Awake. The collider exists from here on but is in
        /// ColliderManager only between a CHARACTER_LIVE and a CHARACTER_DIE event.
        /// </summary>
        public override void InitCompleted()
        {
            // init components
            characterModel.InitCompleted();
            characterCollider = new CharacterCollider(this);
            RegisterEvent("CHARACTER_LIVE", AddCollider);
            RegisterEvent("CHARACTER_DIE", RemoveCollider);

            // ready to born
            SetNextState(typeof(AircraftStateBorn).Name);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            characterModel = null;
            // Guarded because the manager may no longer exist while objects are being disabled.
            if (Singleton<ColliderManager>.Instance)
            {
                Singleton<ColliderManager>.Instance.RemoveCollider(characterCollider);
            }
            characterCollider = null;
        }

        void AddCollider(object arg)
        {
            Singleton<ColliderManager>.Instance.AddCollider(characterCollider);
        }

        void RemoveCollider(object arg)
        {
            Singleton<ColliderManager>.Instance.RemoveCollider(characterCollider);
        }

        /// <summary>
        /// Marks this aircraft as the local one. The object tagged BattleCamera, if found, is
        /// parented to it, CharacterManager.SelfCharacter points here, and an AircraftNetwork
        /// component is added and initialised.
        /// </summary>
        public void SetSelfPlayer()
        {
            GameObject battleCamera = GameObject.FindGameObjectWithTag("BattleCamera");
            if (battleCamera)
            {
                battleCamera.transform.SetParent(transform);
            }

            // set owner
            Singleton<CharacterManager>.Instance.SelfCharacter = this;
            characterNetwork = gameObject.AddComponent<AircraftNetwork>();
            characterNetwork.Init(this);
        }

        /// <summary>
        /// Hands control to an AI driven by the given behaviour configs; a second call replaces the
        /// earlier AI object.
        /// </summary>
        public void SetAircraftAI(AircraftBehaviorConfig[] behaviorConfigs)
        {
            characterAI = new CharacterAIZFXD();
            characterAI.Init(this, behaviorConfigs);
        }

        public IntVector2 GetCasterPosition()
        {
            return this.CharacterData.position;
        }

        public IntVector2 GetCasterDirection()
        {
            return this.CharacterData.direction;
        }

        public BattleAttribute GetCasterAttribute()
        {
            return this.CharacterData.attribute;
        }

        /// <summary>
        /// Collects the carried ids of every BuffInfo21 buff, or subclass of it, on this aircraft,
        /// in buff-list order. The result is an empty list when there are none.
        /// </summary>
        public List<int> GetHitBuffIds()
        {
            List<int> hitBuffIds = new List<int>();
            List<BuffInfoLANVAZA> characterBuffInfos = CharacterBuff.FindAll(delegate (BuffInfoLANVAZA c) { return c.GetType() == typeof(BuffInfo21) || c.GetType().IsSubclassOf(typeof(BuffInfo21)); });
            for (int i = 0; i < characterBuffInfos.Count; i++)
            {
                BuffInfo21 blackHole = characterBuffInfos[i] as BuffInfo21;
                hitBuffIds.AddRange(blackHole.buffInfoIds);
            }
            return hitBuffIds;
        }

        /// <summary>
        /// Returns the facing direction, not AircraftData.moveDirection, which has wall-blocked
        /// axes zeroed.
        /// </summary>
        public IntVector2 GetMoveDirection()
        {
            return CharacterData.direction;
        }

    }
}
