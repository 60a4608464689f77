/*
 * The battle's characters and its logic clock, one instance per battle. CreateCharacter adds a
 * fresh component and registers it (in creation order, which every loop here follows); disabling
 * or DestroyCharacter unregisters it. The seeded System.Random is the battle's only random source.
 * UpdateLockStepTurn runs one logic turn: AccumulatedTime, every character's OnStep, the collision
 * pass, the CharacterStepInfo callbacks, then SelfCharacter's pending inputs go to the server.
 * UpdateGameFrameTurn only moves the display between turns. The Facade message
 * CHARACTER_NOTIFY_BY_ID {id, eventName, args...} becomes NotifyEvent(eventName, arg) on every
 * character with that id (ids are not unique); arg is null, the one argument, or an object[].
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
    public class CharacterManager : GameManagerBase<CharacterManager>
    {
        private readonly List<Character> characters = new List<Character>();
        private readonly HashSet<Character> registered = new HashSet<Character>(new SameCharacter());
        private readonly List<KeyValuePair<string, CharacterStepInfo>> stepInfos = new List<KeyValuePair<string, CharacterStepInfo>>();
        private System.Random random = new System.Random(0);
        private Observer observer;

        public Character SelfCharacter { get; set; }

        // Logic milliseconds since the battle started
        public int AccumulatedTime { get; private set; }

        public System.Random Random
        {
            get { return random; }
        }

        protected override void SingletonAwake()
        {
            observer = new Observer();
            observer.AddMethod(GameConst.CHARACTER_NOTIFY_BY_ID, NotifyById);
            observer.RegisterMessage();
        }

        protected override void SingletonDestroy()
        {
            observer.RemoveMessage();
            characters.Clear();
            registered.Clear();
            stepInfos.Clear();
            SelfCharacter = null;
        }

        public void InitRandom(int seed)
        {
            random = new System.Random(seed);
        }

        // max is exclusive; an empty range gives min
        public int GetNextRandom(int min, int max)
        {
            return max > min ? random.Next(min, max) : min;
        }

        public T CreateCharacter<T>(GameObject go) where T : Character
        {
            T character = go.AddComponent<T>();
            if (registered.Add(character))
            {
                characters.Add(character);
            }
            return character;
        }

        // Keeps the GameObject unless asked (a pooled bullet goes back to its pool)
        public void DestroyCharacter(Character character, bool destroyGameObject)
        {
            Unregister(character);
            if (destroyGameObject)
            {
                Destroy(character.gameObject);
            }
            else
            {
                Destroy(character);
            }
        }

        internal void Unregister(Character character)
        {
            if (registered.Remove(character))
            {
                characters.RemoveAt(characters.FindIndex(c => ReferenceEquals(c, character)));
            }
        }

        public List<T> FindCharacters<T>() where T : Character
        {
            return FindCharacters<T>(null);
        }

        public List<T> FindCharacters<T>(Predicate<T> match) where T : Character
        {
            List<T> result = new List<T>();
            foreach (Character character in characters.ToArray())
            {
                T found = character as T;
                if (!ReferenceEquals(found, null) && (match == null || match(found)))
                {
                    result.Add(found);
                }
            }
            return result;
        }

        // The nearest match within radius whole units of position (of equally near ones the last
        // found), null when none
        public T FindNearest<T>(IntVector2 position, int radius, Predicate<T> match) where T : Character
        {
            T nearest = null;
            long best = (long)radius * radius * 1000000L;
            foreach (T character in FindCharacters(match))
            {
                long distance = IntVector2.SqrScaleDistance(character.CharacterData.position, position);
                if (distance <= best)
                {
                    best = distance;
                    nearest = character;
                }
            }
            return nearest;
        }

        internal void AddStepInfo(string key, CharacterStepInfo stepInfo)
        {
            int index = stepInfos.FindIndex(c => c.Key == key);
            var entry = new KeyValuePair<string, CharacterStepInfo>(key, stepInfo);
            if (index < 0)
            {
                stepInfos.Add(entry);
            }
            else
            {
                stepInfos[index] = entry;
            }
        }

        public void UpdateGameFrameTurn(int gameFrameRuntime)
        {
            ForEachCharacter(c => c.OnUpdate(gameFrameRuntime));
        }

        public void UpdateLockStepTurn(int lockstepTurnLength)
        {
            AccumulatedTime += lockstepTurnLength;
            ForEachCharacter(c => c.OnStep(lockstepTurnLength));
            ColliderManager colliderManager = ColliderManager.Instance;
            if (colliderManager)
            {
                colliderManager.UpdateCollision();
            }
            foreach (var pair in stepInfos.ToArray())
            {
                try
                {
                    pair.Value.Step(lockstepTurnLength, AccumulatedTime);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
            if (SelfCharacter && SelfCharacter.Network)
            {
                SelfCharacter.Network.SendPendingActions();
            }
        }

        private void NotifyById(object body)
        {
            object[] values = body as object[];
            if (values == null || values.Length < 2)
            {
                return;
            }
            int id = Convert.ToInt32(values[0]);
            string eventName = values[1] as string;
            object arg = null;
            if (values.Length == 3)
            {
                arg = values[2];
            }
            else if (values.Length > 3)
            {
                object[] args = new object[values.Length - 2];
                Array.Copy(values, 2, args, 0, args.Length);
                arg = args;
            }
            ForEachCharacter(c =>
            {
                if (c.CharacterData != null && c.CharacterData.id == id)
                {
                    c.NotifyEvent(eventName, arg);
                }
            });
        }

        // Over a snapshot, skipping characters removed meanwhile; one character's error is logged
        // and does not stop the others
        private void ForEachCharacter(Action<Character> action)
        {
            foreach (Character character in characters.ToArray())
            {
                if (!registered.Contains(character) || !character)
                {
                    continue;
                }
                try
                {
                    action(character);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }

        // By reference: the engine's equality makes all destroyed characters equal
        private class SameCharacter : IEqualityComparer<Character>
        {
            public bool Equals(Character a, Character b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Character character)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(character);
            }
        }
    }
}
