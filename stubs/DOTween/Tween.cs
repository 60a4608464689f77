// Stand-in for DOTween (DG.Tweening): the tween types, moved each frame by a hidden runner object.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal TweenCallback onComplete;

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
        private readonly float duration;
        private float elapsed;
        private Vector3 start;
        private bool started;

        public LocalMoveTweener(Transform target, Vector3 end, float duration)
        {
            this.target = target;
            this.end = end;
            this.duration = duration;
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
            target.localPosition = t >= 1 ? end : start + (end - start) * (-t * (t - 2));
            return t >= 1;
        }

        internal override bool TargetGone
        {
            get { return target == null; }
        }
    }
}
