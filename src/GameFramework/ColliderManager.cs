/*
 * The battle's collision pass. SetCollisionLayer pairs a key layer with its target layers (layer =
 * CharacterData.type). CharacterManager runs UpdateCollision once per lockstep turn, after the
 * characters' OnStep: in the order the layers were set, each key collider against each target
 * collider, both in the order they were added. For every overlapping pair both BeforeCollisions
 * run, then the key side's OnCollision, then the target's; this repeats every turn while they
 * overlap. Colliders removed during the pass take part in no later pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
    public class ColliderManager : GameManagerBase<ColliderManager>
    {
        private readonly List<KeyValuePair<string, string[]>> collisionLayers = new List<KeyValuePair<string, string[]>>();
        private readonly Dictionary<string, List<CharacterCollider>> colliders = new Dictionary<string, List<CharacterCollider>>();

        public void SetCollisionLayer(string layer, string[] targets)
        {
            collisionLayers.RemoveAll(c => c.Key == layer);
            collisionLayers.Add(new KeyValuePair<string, string[]>(layer, targets == null ? new string[0] : targets));
        }

        public void AddCollider(CharacterCollider collider)
        {
            if (collider == null || collider.added || collider.Character.CharacterData == null)
            {
                return;
            }
            collider.layer = collider.Character.CharacterData.type;
            if (collider.layer == null) collider.layer = "";
            collider.added = true;
            List<CharacterCollider> list;
            if (!colliders.TryGetValue(collider.layer, out list))
            {
                list = new List<CharacterCollider>();
                colliders[collider.layer] = list;
            }
            list.Add(collider);
        }

        // Null and unknown colliders are ignored
        public void RemoveCollider(CharacterCollider collider)
        {
            List<CharacterCollider> list;
            if (collider != null && collider.added && colliders.TryGetValue(collider.layer, out list) && list.Remove(collider))
            {
                collider.added = false;
            }
        }

        internal void UpdateCollision()
        {
            for (int i = 0; i < collisionLayers.Count; i++)
            {
                CharacterCollider[] keys = Snapshot(collisionLayers[i].Key);
                string[] targetLayers = collisionLayers[i].Value;
                CharacterCollider[][] targets = new CharacterCollider[targetLayers.Length][];
                for (int t = 0; t < targetLayers.Length; t++)
                {
                    targets[t] = Snapshot(targetLayers[t]);
                }
                foreach (CharacterCollider key in keys)
                {
                    foreach (CharacterCollider[] targetColliders in targets)
                    {
                        foreach (CharacterCollider target in targetColliders)
                        {
                            if (key.added && target.added && key.Character != target.Character && key.Overlaps(target))
                            {
                                Collide(key.Character, target.Character);
                            }
                        }
                    }
                }
            }
        }

        private static void Collide(Character key, Character target)
        {
            try
            {
                key.BeforeCollision(target);
                target.BeforeCollision(key);
                key.OnCollision(target);
                target.OnCollision(key);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        private CharacterCollider[] Snapshot(string layer)
        {
            List<CharacterCollider> list;
            return colliders.TryGetValue(layer, out list) ? list.ToArray() : new CharacterCollider[0];
        }
    }
}
