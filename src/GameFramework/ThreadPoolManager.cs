/*
 * Hands work from other threads (socket and HTTP callbacks) to the main thread: QueueOnU3DThread
 * may be called from any thread, and each queued callback runs with its state in a later Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
    public class ThreadPoolManager : GameManagerBase<ThreadPoolManager>
    {
        private readonly List<KeyValuePair<object, Action<object>>> queued = new List<KeyValuePair<object, Action<object>>>();
        private readonly List<KeyValuePair<object, Action<object>>> running = new List<KeyValuePair<object, Action<object>>>();

        protected override void SingletonAwake()
        {
            initialized = true;
        }

        public void QueueOnU3DThread(object state, Action<object> callback)
        {
            lock (queued)
            {
                queued.Add(new KeyValuePair<object, Action<object>>(state, callback));
            }
        }

        void Update()
        {
            lock (queued)
            {
                if (queued.Count == 0)
                {
                    return;
                }
                // Swap, so callbacks queued while these run wait for the next Update
                running.AddRange(queued);
                queued.Clear();
            }
            foreach (KeyValuePair<object, Action<object>> item in running)
            {
                try
                {
                    item.Value(item.Key);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
            running.Clear();
        }
    }
}
