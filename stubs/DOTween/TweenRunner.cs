// Stand-in for DOTween's hidden update component: ticks every live tween once per frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;
        private readonly List<Tween> tweens = new List<Tween>();

        // Tweens added now start on the next Update, so a tween never completes inside the call that made it.
        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            instance.tweens.Add(tween);
        }

        private void Update()
        {
            Tween[] current = tweens.ToArray();
            foreach (Tween tween in current)
            {
                if (tween.TargetGone)
                {
                    tweens.Remove(tween);
                }
                else if (tween.Advance(Time.deltaTime))
                {
                    tweens.Remove(tween);
                    if (tween.onComplete != null)
                    {
                        tween.onComplete();
                    }
                }
            }
        }
    }
}
