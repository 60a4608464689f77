// Stand-in for the Unity engine: MonoBehaviour lifecycle messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (gameObject is null || !gameObject.inScene || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            EngineLoop.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines)
            {
                co.finished = true;
            }
            coroutines.Clear();
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Invoke(Message.Awake);
            }
            if (enabledField && !enableCalled && !destroyed && gameObject.activeInHierarchy)
            {
                enableCalled = true;
                Invoke(Message.OnEnable);
            }
        }

        internal void Deactivate()
        {
            StopAllCoroutines();
            if (enableCalled)
            {
                enableCalled = false;
                Invoke(Message.OnDisable);
            }
        }

        internal override void OnEnabledChanged()
        {
            if (gameObject is null || !gameObject.inScene || !awoken || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (enabledField && !enableCalled)
            {
                enableCalled = true;
                Invoke(Message.OnEnable);
            }
            else if (!enabledField && enableCalled)
            {
                enableCalled = false;
                Invoke(Message.OnDisable);
            }
        }

        /// <summary>
        /// Has and Invoke can only find and send these seven messages, while Unity also sends
        /// others such as LateUpdate, OnApplicationQuit and the physics callbacks.
        /// </summary>
        internal enum Message { Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy }

        private static readonly Dictionary<Type, MethodInfo[]> messageCache = new Dictionary<Type, MethodInfo[]>();

        internal bool Has(Message m)
        {
            return Messages(GetType())[(int)m] != null;
        }

        // Calls a message method found by name (any access, most derived first); game exceptions are logged.
        internal void Invoke(Message m)
        {
            MethodInfo method = Messages(GetType())[(int)m];
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException?.ToString() ?? e.ToString());
            }
        }

        private static MethodInfo[] Messages(Type type)
        {
            if (!messageCache.TryGetValue(type, out MethodInfo[] methods))
            {
                string[] names = Enum.GetNames(typeof(Message));
                methods = new MethodInfo[names.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    for (Type t = type; methods[i] == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        methods[i] = t.GetMethod(names[i], BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    }
                }
                messageCache[type] = methods;
            }
            return methods;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // A running coroutine: a stack of nested IEnumerators and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private int resumeFrame;
        private float resumeTime;
        private object waitFor;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Tick()
        {
            if (finished || !owner || !owner.gameObject.activeInHierarchy)
            {
                finished = true;
                return;
            }
            if (Time.frameCount < resumeFrame || Time.time < resumeTime
                || (waitFor is Coroutine c && !c.finished) || (waitFor is AsyncOperation op && !op.isDone))
            {
                return;
            }
            Advance();
        }

        internal void Advance()
        {
            while (!finished)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    Finish();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                resumeFrame = Time.frameCount + 1;
                resumeTime = current is WaitForSeconds w ? Time.time + w.seconds : 0f;
                waitFor = current;
                return;
            }
        }

        private void Finish()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute
    {
    }
}
