// Stand-in for Behavior Designer's BehaviorManager: runs the enabled trees, in the order they were
// enabled, every frame or, with UpdateIntervalType.Manual, at each Tick.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public enum UpdateIntervalType
    {
        EveryFrame,
        Manual
    }

    public class BehaviorManager : MonoBehaviour
    {
        private static BehaviorManager current;
        private readonly List<Behavior> behaviors = new List<Behavior>();

        // Made on first use, as the first enabled tree makes it
        public static BehaviorManager instance
        {
            get { return current != null ? current : (current = new GameObject("Behavior Manager").AddComponent<BehaviorManager>()); }
        }

        public UpdateIntervalType UpdateInterval { get; set; }

        public void Tick()
        {
            behaviors.RemoveAll(b => b == null || !b.executing);
            foreach (Behavior behavior in behaviors.ToArray())
            {
                behavior.Tick();
            }
        }

        internal void Add(Behavior behavior)
        {
            if (!behaviors.Contains(behavior))
            {
                behaviors.Add(behavior);
            }
        }

        private void Update()
        {
            if (UpdateInterval == UpdateIntervalType.EveryFrame)
            {
                Tick();
            }
        }
    }
}
