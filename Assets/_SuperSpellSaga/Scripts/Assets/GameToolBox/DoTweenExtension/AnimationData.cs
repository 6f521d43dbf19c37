/*
 * A generic value bundle that describes one tween: a start value, an end value, a duration in
 * float units and an easing curve from DG.Tweening.
 */
using DG.Tweening;

namespace Assets.GameToolBox.DoTweenExtension {
    public struct AnimationData<T> {
        public T StartValue;
        public T EndValue;
        public float Duration;
        public Ease Ease;
    }
}
