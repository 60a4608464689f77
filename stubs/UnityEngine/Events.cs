// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent with runtime listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        internal void Add(Delegate call)
        {
            if (call != null)
            {
                calls.Add(call);
            }
        }

        // For Instantiate: same event type, listeners copied; a listener on a copied object is moved to its copy.
        internal UnityEventBase CloneWith(Func<object, object> remap)
        {
            // In Unity, listeners added through AddListener are not serialized, so an instantiated
            // copy starts without them. This stub carries them into the copy and points each
            // listener whose target is a copied Object at that object's copy through remap.
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.ConvertAll(d => Retarget(d, remap));
            return copy;
        }

        private static Delegate Retarget(Delegate d, Func<object, object> remap)
        {
            Delegate result = null;
            foreach (Delegate single in d.GetInvocationList())
            {
                object target = single.Target is Object ? remap(single.Target) : single.Target;
                Delegate moved = ReferenceEquals(target, single.Target) ? single : Delegate.CreateDelegate(single.GetType(), target, single.Method);
                result = Delegate.Combine(result, moved);
            }
            return result;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in calls.ToArray())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in calls.ToArray())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
