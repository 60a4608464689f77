/*
 * Named GameObject pools, each parked under its own root object below this manager. Get gives null
 * when no pool has the name; a push to a missing pool (e.g. cleared meanwhile) destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
    public class PoolManager : Singleton<PoolManager>
    {
        private readonly Dictionary<string, GameObjectPool> pools = new Dictionary<string, GameObjectPool>();

        // A name already in use keeps its pool; maxSize 0 means no limit
        public void CreateGameObjectPool(string name, GameObject prefab, int initCount = 0, int maxSize = 0)
        {
            if (pools.ContainsKey(name))
            {
                return;
            }
            Transform root = new GameObject(name).transform;
            root.SetParent(transform);
            pools[name] = new GameObjectPool(name, prefab, initCount, maxSize, root);
        }

        public bool ExistsGameObjectPool(string name)
        {
            return pools.ContainsKey(name);
        }

        public GameObject GetGameObjectElement(string name)
        {
            GameObjectPool pool;
            return pools.TryGetValue(name, out pool) ? pool.Get() : null;
        }

        public void PushGameObjectElement(string name, GameObject go, float delaySeconds = 0f)
        {
            if (delaySeconds > 0f)
            {
                StartCoroutine(PushLater(name, go, delaySeconds));
                return;
            }
            GameObjectPool pool;
            if (pools.TryGetValue(name, out pool))
            {
                pool.Push(go);
            }
            else if (go)
            {
                Destroy(go);
            }
        }

        public void ClearAllPools()
        {
            foreach (GameObjectPool pool in pools.Values)
            {
                pool.ClearPool();
            }
            pools.Clear();
        }

        private IEnumerator PushLater(string name, GameObject go, float delaySeconds)
        {
            yield return new WaitForSeconds(delaySeconds);
            PushGameObjectElement(name, go);
        }
    }
}
