// Stand-in for DOTween: a running tween, advanced by DOTween's hidden runner on the engine's player loop.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float delay;
        internal float duration;
        internal Ease easeType = Ease.Unset;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;

        private float elapsed;
        private bool started;
        private bool completed;
        private bool killed;
        private bool playing = true;

        internal bool IsKilled { get { return killed; } }
        internal bool IsPlayingInternal { get { return playing && !killed && !completed; } }

        /// <summary>Reads the start value when the tween starts (after its delay).</summary>
        protected abstract void Startup();

        /// <summary>Applies the eased progress (0..1) to the target.</summary>
        protected abstract void Apply(float easedProgress);

        internal void SetPlaying(bool value)
        {
            playing = value;
        }

        /// <summary>Moves the tween on by deltaTime; returns true when it is done and to be removed.</summary>
        internal bool Advance(float deltaTime)
        {
            if (killed)
            {
                return true;
            }
            if (!playing || completed)
            {
                return false;
            }

            elapsed += deltaTime;
            if (elapsed < delay)
            {
                return false;
            }

            EnsureStarted();
            float position = elapsed - delay;
            if (position >= duration)
            {
                CompleteNow();
                return true;
            }

            Apply(EaseCurves.Evaluate(easeType, duration <= 0f ? 1f : position / duration));
            Invoke(onUpdate);
            return false;
        }

        private void EnsureStarted()
        {
            if (started)
            {
                return;
            }
            started = true;
            Startup();
            Invoke(onStart);
        }

        internal void CompleteNow()
        {
            if (killed || completed)
            {
                return;
            }
            EnsureStarted();
            completed = true;
            Apply(1f);
            Invoke(onUpdate);
            Invoke(onComplete);
            // Finished tweens are killed at once (auto kill).
            KillNow(false);
        }

        internal void KillNow(bool complete)
        {
            if (killed)
            {
                return;
            }
            if (complete && !completed)
            {
                CompleteNow();
                return;
            }
            killed = true;
        }

        private static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        }
    }
}
