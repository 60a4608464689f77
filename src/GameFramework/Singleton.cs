/*
 * MonoBehaviour singleton. Instance builds a GameObject carrying T on first use; Awake records the
 * instance and runs SingletonAwake at once, OnDestroy runs SingletonDestroy. Once the instance has
 * been destroyed, Instance gives null instead of building another one in the middle of a teardown
 * (the OnDisable guards `if (Singleton<X>.Instance)`); T comes back when a new T is added
 * (GameStateManager adds its per-state managers) or GameMain starts a new run.
 */
using UnityEngine;

namespace GameFramework
{
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T instance;
        // The run in which the last instance was destroyed; -1 while one lives or none ever did
        private static int destroyedInRun = -1;

        public static T Instance
        {
            get
            {
                if (instance == null && destroyedInRun != SingletonRun.Current)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    go.AddComponent<T>();
                }
                return instance;
            }
        }

        private void Awake()
        {
            instance = (T)this;
            destroyedInRun = -1;
            SingletonAwake();
        }

        private void OnDestroy()
        {
            SingletonDestroy();
            if (ReferenceEquals(instance, this))
            {
                instance = null;
                destroyedInRun = SingletonRun.Current;
            }
        }

        protected virtual void SingletonAwake()
        {
        }

        protected virtual void SingletonDestroy()
        {
        }
    }

    // Counts runs of the game; GameMain starts a new one (e.g. after the engine was reset)
    internal static class SingletonRun
    {
        internal static int Current;
    }
}
