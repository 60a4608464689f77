// Stand-in for DOTween's ShortcutExtensions and TweenSettingsExtensions (the calls the game makes).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Tweener tween = new LocalMoveTweener(target, endValue, duration);
            TweenRunner.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            // A null tween throws here, whereas DOTween returns it unchanged.
            t.onComplete = action;
            return t;
        }
    }
}
