// Stand-in for DOTween: creates tweens and advances every running tween once per engine frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> running = new List<Tween>();
        private static DOTweenRunner runner;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, Lerp));
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration,
                (from, to, t) => (int)System.Math.Round(from + (to - from) * (double)t)));
        }

        internal static float Lerp(float from, float to, float t)
        {
            return from + (to - from) * t;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            EnsureRunner();
            running.Add(tween);
            return tween;
        }

        private static void EnsureRunner()
        {
            if (runner != null)
            {
                return;
            }
            GameObject holder = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(holder);
            runner = holder.AddComponent<DOTweenRunner>();
        }

        /// <summary>Advances the tweens that were running when the frame began; tweens made by
        /// their callbacks start moving on the next frame.</summary>
        internal static void Tick(float deltaTime)
        {
            Tween[] snapshot = running.ToArray();
            foreach (Tween tween in snapshot)
            {
                bool finished;
                try
                {
                    finished = tween.Advance(deltaTime);
                }
                catch (Exception ex)
                {
                    // A tween whose target is gone is dropped, as DOTween's safe mode does.
                    Debug.LogWarning("DOTween: a tween failed and was killed: " + ex.Message);
                    tween.KillNow(false);
                    finished = true;
                }
                if (finished)
                {
                    running.Remove(tween);
                }
            }
        }

        internal static void RunnerDestroyed(DOTweenRunner destroyed)
        {
            if (runner == destroyed)
            {
                runner = null;
                // The engine's reset: the tweens of the objects it destroyed go with it.
                running.Clear();
            }
        }
    }
}
