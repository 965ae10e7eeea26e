// Stand-in for DOTween (DG.Tweening, outside library): tweens that move a transform's value over the engine's
// simulated time, driven by a runner object; only the members the game scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal Transform target;
        internal float duration;
        internal float elapsed;
        internal Action<float> apply;       // sets the value for a progress from 0 to 1
        internal TweenCallback onComplete;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float startY = target.localPosition.y;
            return TweenRunner.Add(target, duration, t =>
            {
                float eased = 1f - (1f - t) * (1f - t);     // eases out, as the library does by default
                Vector3 position = target.localPosition;
                position.y = startY + (endValue - startY) * eased;
                target.localPosition = position;
            });
        }

        // Swings the scale out along punch and back (the swings back scaled by elasticity), vibrato times,
        // fading out to the starting scale.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Vector3 startScale = target.localScale;
            return TweenRunner.Add(target, duration, t =>
            {
                float swing = (float)Math.Sin(2 * Math.PI * vibrato * t);
                if (swing < 0f) swing *= elasticity;
                target.localScale = t >= 1f ? startScale : startScale + punch * (swing * (1f - t));
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Tweener OnComplete(this Tweener t, TweenCallback action)
        {
            t.onComplete = action;
            return t;
        }
    }

    // Runs every tween once a frame with Time.deltaTime; a tween whose target is destroyed stops without
    // calling OnComplete.
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner runner;
        private static readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(Transform target, float duration, Action<float> apply)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            Tweener tween = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if (tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                bool done = tween.elapsed >= tween.duration;
                tween.apply(done ? 1f : tween.elapsed / tween.duration);
                if (done)
                {
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }
}
