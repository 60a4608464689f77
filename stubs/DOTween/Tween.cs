// Stand-in for DOTween (DG.Tweening): the tween types, moved each frame by a hidden runner object.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal TweenCallback onComplete;
        internal float duration;
        internal float elapsed;

        // Advances by dt and returns true once finished.
        internal abstract bool Advance(float dt);

        // True when the tweened object was destroyed (the tween is dropped without completing).
        internal abstract bool TargetGone { get; }
    }

    public abstract class Tweener : Tween
    {
    }

    // A local-position tween with DOTween's default ease (OutQuad).
    internal class LocalMoveTweener : Tweener
    {
        private readonly Transform target;
        private readonly Vector3 end;
        private readonly bool snapping;
        private Vector3 start;
        private bool started;

        public LocalMoveTweener(Transform target, Vector3 end, float duration, bool snapping)
        {
            this.target = target;
            this.end = end;
            this.duration = duration;
            this.snapping = snapping;
        }

        internal override bool Advance(float dt)
        {
            if (!started)
            {
                start = target.localPosition;
                started = true;
            }
            elapsed += dt;
            float t = duration <= 0 ? 1 : System.Math.Min(1f, elapsed / duration);
            float f = -t * (t - 2);
            Vector3 p = start + (end - start) * f;
            if (snapping)
            {
                p = new Vector3((float)System.Math.Round(p.x), (float)System.Math.Round(p.y), (float)System.Math.Round(p.z));
            }
            target.localPosition = t >= 1 && !snapping ? end : p;
            return t >= 1;
        }

        internal override bool TargetGone
        {
            get { return target == null; }
        }
    }
}
