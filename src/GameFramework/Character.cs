/*
 * Base of every battle character (aircraft, monster, bullet, medicine, weather). A subclass's Awake
 * builds its data, event table and states (InitStates, after base.InitStates); the caller then sets
 * the identity and calls InitCompleted. SetNextState is synchronous: the current state's OnExit,
 * the swap, the new state's OnEnter (a state may change state again from there). CharacterManager
 * drives OnStep each lockstep turn, OnUpdate each game frame and the collision calls. Disabling the
 * character leaves its current state and unregisters it from CharacterManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
    public abstract class Character : MonoBehaviour
    {
        protected CharacterData characterData;
        protected CharacterEvent characterEvent;
        protected CharacterNetwork characterNetwork;
        protected Dictionary<string, CharacterStateBase> stateMap;

        private CharacterStateBase currentState;

        public CharacterData CharacterData
        {
            get { return characterData; }
        }

        // Null before the first state
        public string CurrentStateName
        {
            get { return currentState == null ? null : currentState.StateName; }
        }

        internal CharacterNetwork Network
        {
            get { return characterNetwork; }
        }

        protected virtual void Awake()
        {
            InitStates();
        }

        protected virtual void InitStates()
        {
            stateMap = new Dictionary<string, CharacterStateBase>();
        }

        public virtual void InitCompleted()
        {
        }

        protected virtual void OnDisable()
        {
            CharacterStateBase state = currentState;
            currentState = null;
            if (state != null)
            {
                state.OnExit();
            }
            CharacterManager manager = CharacterManager.Instance;
            if (manager)
            {
                manager.Unregister(this);
            }
        }

        public virtual void OnStep(int lockstepTurnLength)
        {
            if (currentState != null)
            {
                currentState.OnStep(lockstepTurnLength);
            }
        }

        public virtual void OnUpdate(int gameFrameRuntime)
        {
            if (currentState != null)
            {
                currentState.OnUpdate(gameFrameRuntime);
            }
        }

        public virtual void BeforeCollision(Character other)
        {
            if (currentState != null)
            {
                currentState.BeforeCollision(other);
            }
        }

        public virtual void OnCollision(Character other)
        {
            if (currentState != null)
            {
                currentState.OnCollision(other);
            }
        }

        public void SetNextState(string stateName)
        {
            CharacterStateBase next;
            if (stateMap == null || stateName == null || !stateMap.TryGetValue(stateName, out next))
            {
                Debug.LogError(GetType().Name + " has no state " + stateName);
                return;
            }
            if (currentState != null)
            {
                currentState.OnExit();
            }
            currentState = next;
            next.OnEnter();
        }

        public void RegisterEvent(string name, Action<object> handler)
        {
            if (characterEvent == null)
            {
                characterEvent = new CharacterEvent();
            }
            characterEvent.Register(name, handler);
        }

        public void RemoveEvent(string name, Action<object> handler)
        {
            if (characterEvent != null)
            {
                characterEvent.Remove(name, handler);
            }
        }

        // Characters without an event table (bullets, weather) ignore notifications
        public void NotifyEvent(string name, object arg)
        {
            if (characterEvent != null)
            {
                characterEvent.Notify(name, arg);
            }
        }
    }
}
