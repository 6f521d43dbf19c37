/*
 * Bundles a scroll's tween duration, DOTween ease, snap flag and finish callback. Instant leaves
 * every field at its default, including zero duration, and Create leaves the callback null.
 */
using UnityEngine;
using DG.Tweening;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Helpers
{
    public struct ScrollParams
    {
        public float Duration;
        public Ease Ease;
        public bool Snap;
        public TweenCallback FinishedCallback;

        public static ScrollParams Instant()
        {
            return new ScrollParams();
        }

        public static ScrollParams Create(float duration = 0f, Ease ease = Ease.Linear, bool snap = false)
        {
            return new ScrollParams() { Duration = duration, Ease = ease, Snap = snap };
        }
    }
}
