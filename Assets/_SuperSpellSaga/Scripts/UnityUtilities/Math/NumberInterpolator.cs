/*
 * Spreads numeric changes over time. Each added animation contributes a constant rate until its
 * duration is used up, and GetDelta returns the summed change for one time step. Overlapping
 * animations add together.
 */
using System;
using System.Collections.Generic;

namespace UnityUtilities.Math
{
    public class NumberInterpolator
    {
        private readonly List<AnimationClip> clips;

        public bool IsRunning
        {
            get { return clips.Count > 0; }
        }

        public int ClipCount
        {
            get { return clips.Count; }
        }

        public NumberInterpolator()
        {
            clips = new List<AnimationClip>();
        }

        public void AddAnimation(float amount, float duration)
        {
            if (duration <= 0f)
                throw new ArgumentException("The duration must be greater than zero!");

            // Rate per second, e.g. amount 10 over 2 seconds gives 5 per second.
            var clip = new AnimationClip
            {
                Duration = duration,
                IncreasePerSecond = amount / duration
            };

            clips.Add(clip);
        }

        public float GetDelta(float deltaTime)
        {
            float result = 0f;

            // Walks backwards so RemoveAt does not skip the next entry.
            for (int i = clips.Count - 1; i >= 0; i--)
            {
                var current = clips[i];

                // Capping the step at the remaining time keeps the total exact: with 0.5 seconds
                // left and a deltaTime of 3, only 0.5 times the rate is added.
                float target = System.Math.Min(current.Duration - current.Time, deltaTime);
                result += current.IncreasePerSecond * target;

                current.Time += target;

                // AnimationClip here is a struct copy, so the updated clip must be written back
                // into the list.
                if (current.Time >= current.Duration)
                    clips.RemoveAt(i);
                else
                    clips[i] = current;
            }
            
            return result;
        }

        public void Stop()
        {
            clips.Clear();
        }

        private struct AnimationClip
        {
            public float Duration;
            public float Time;
            public float IncreasePerSecond;
        }
    }
}
