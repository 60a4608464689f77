// Stand-in for the Unity engine: the frame loop (stand-in-only driver for host and tests), Time and Debug.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float due)> pendingDestroy = new List<(Object, float)>();
        private static float fixedAccumulator;

        // One frame: Start, FixedUpdate steps, Update, coroutines, end-of-frame Destroy.
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour b in all)
            {
                if (!b.started && b.enableCalled && !b.destroyed)
                {
                    b.started = true;
                    b.Invoke(MonoBehaviour.Message.Start);
                }
            }
            fixedAccumulator += deltaTime;
            // Runs as many fixed steps as the accumulated time allows, with no cap like Unity's
            // maximumDeltaTime; the 1e-6 slack lets a 0.02 frame at a 0.02 fixedDeltaTime run its
            // one step despite float rounding.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Run(all, MonoBehaviour.Message.FixedUpdate);
                Time.deltaTime = deltaTime;
            }
            // Unity would then run LateUpdate after coroutines; this loop has no LateUpdate pass.
            Run(all, MonoBehaviour.Message.Update);
            foreach (Coroutine co in coroutines.ToArray())
            {
                co.Tick();
            }
            coroutines.RemoveAll(co => co.finished);
            DestroyDue();
            behaviours.RemoveAll(b => b.destroyed);
        }

        // Stand-in only (Unity: Scene.GetRootGameObjects): scene objects without a parent, in creation order.
        public static GameObject[] RootObjects
        {
            get { return sceneObjects.FindAll(go => go.transform.parentField is null).ToArray(); }
        }

        // Destroys every scene object now (OnDisable/OnDestroy run) and clears all engine state.
        public static void Reset()
        {
            for (int pass = 0; pass < 3 && sceneObjects.Count > 0; pass++)
            {
                foreach (GameObject go in sceneObjects.ToArray())
                {
                    if (go && (go.transform.parentField is null || !go.transform.parentField.gameObject.inScene))
                    {
                        DestroyNow(go, pass < 2);
                    }
                }
                sceneObjects.RemoveAll(go => go.destroyed);
            }
            sceneObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            fixedAccumulator = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.fixedDeltaTime = 0.02f;
            Resources.ClearCache();
            EventSystems.EventSystem.current = null;
            lock (Debug.Logged)
            {
                Debug.Logged.Clear();
            }
        }

        private static void Run(MonoBehaviour[] all, MonoBehaviour.Message message)
        {
            foreach (MonoBehaviour b in all)
            {
                if (b.started && b.enableCalled && !b.destroyed && b.Has(message))
                {
                    b.Invoke(message);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            pendingDestroy.Add((obj, Time.time + delay));
        }

        private static void DestroyDue()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var due = pendingDestroy.FindAll(p => p.due <= Time.time);
                if (due.Count == 0)
                {
                    return;
                }
                pendingDestroy.RemoveAll(p => p.due <= Time.time);
                foreach (var p in due)
                {
                    DestroyNow(p.obj, true);
                }
            }
        }

        internal static void DestroyNow(Object obj, bool callbacks)
        {
            if (!obj)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    DestroyTree(go, callbacks);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour b && callbacks && c.gameObject.inScene)
                    {
                        b.Deactivate();
                        if (b.awoken)
                        {
                            b.Invoke(MonoBehaviour.Message.OnDestroy);
                        }
                    }
                    (c as MonoBehaviour)?.StopAllCoroutines();
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        // OnDisable for the whole subtree, then OnDestroy, then the objects are gone and detached.
        private static void DestroyTree(GameObject root, bool callbacks)
        {
            var all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour b)
                    {
                        if (callbacks && go.inScene)
                        {
                            b.Deactivate();
                        }
                        b.StopAllCoroutines();
                    }
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (callbacks && go.inScene && c is MonoBehaviour b && b.awoken && !b.destroyed)
                    {
                        b.Invoke(MonoBehaviour.Message.OnDestroy);
                    }
                    c.destroyed = true;
                }
                go.destroyed = true;
                sceneObjects.Remove(go);
            }
            root.transform.SetParentRaw(null);
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                Collect(child.gameObject, into);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        // Stand-in only: everything logged, "Error: "/"Warning: " prefixed; lock it when reading from another thread.
        public static readonly List<string> Logged = new List<string>();

        public static void Log(object message)
        {
            Add(message?.ToString() ?? "Null");
        }

        public static void LogWarning(object message)
        {
            Add("Warning: " + message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Add("Warning: " + string.Format(format, args));
        }

        public static void LogError(object message)
        {
            string line = "Error: " + message;
            Add(line);
            Console.Error.WriteLine(line);
        }

        private static void Add(string line)
        {
            lock (Logged)
            {
                Logged.Add(line);
            }
        }
    }
}
