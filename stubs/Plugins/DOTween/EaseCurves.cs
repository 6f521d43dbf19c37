// Stand-in for DOTween: maps a linear 0..1 progress through an ease type.
using System;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad: return Power(t, 2);
                case Ease.OutQuad: return 1f - Power(1f - t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return Power(t, 3);
                case Ease.OutCubic: return 1f - Power(1f - t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return Power(t, 4);
                case Ease.OutQuart: return 1f - Power(1f - t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return Power(t, 5);
                case Ease.OutQuint: return 1f - Power(1f - t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    return t < 0.5f
                        ? (float)Math.Pow(2, 20 * t - 10) / 2f
                        : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2f
                        : ((float)Math.Sqrt(1 - Math.Pow(-2 * t + 2, 2)) + 1f) / 2f;
                // Every ease that has no case of its own, such as DOTween's Back, Elastic and
                // Bounce families, runs as OutQuad here instead of following its own curve.
                default: return 1f - Power(1f - t, 2);
            }
        }

        private static float Power(float t, int power)
        {
            return (float)Math.Pow(t, power);
        }

        private static float InOut(float t, int power)
        {
            return t < 0.5f
                ? (float)Math.Pow(2, power - 1) * Power(t, power)
                : 1f - Power(-2f * t + 2f, power) / 2f;
        }
    }
}
