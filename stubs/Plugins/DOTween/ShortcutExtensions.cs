// Stand-in for DOTween: the DO... shortcuts on engine types the game calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(
                () => target.localScale, x => target.localScale = x, endValue, duration, Vector3.LerpUnclamped));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(
                () => target.position, x => target.position = x, endValue, duration, Vector3.LerpUnclamped));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector2, Vector2, VectorOptions>(
                () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, Vector2.LerpUnclamped));
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            // The end value goes through unclamped, whereas DOTween's DOFillAmount first clamps it
            // to the range 0 to 1.
            return DOTween.Add(new TweenerCore<float, float, FloatOptions>(
                () => target.fillAmount, x => target.fillAmount = x, endValue, duration, DOTween.Lerp));
        }

        /// <summary>Types the end text out over the duration, replacing the start text from the front.</summary>
        public static TweenerCore<string, string, StringOptions> DOText(this TMP_Text target, string endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<string, string, StringOptions>(
                () => target.text, x => target.text = x, endValue, duration, RevealText));
        }

        /// <summary>
        /// Counts raw characters, so rich-text tags in the end text can appear half typed. By
        /// default, DOTween's TMP DOText treats such tags as a whole.
        /// </summary>
        private static string RevealText(string from, string to, float t)
        {
            from = from ?? string.Empty;
            to = to ?? string.Empty;
            int shown = (int)System.Math.Round(to.Length * (double)t);
            if (shown > to.Length) shown = to.Length;
            if (shown < 0) shown = 0;
            string tail = from.Length > shown ? from.Substring(shown) : string.Empty;
            return t >= 1f ? to : to.Substring(0, shown) + tail;
        }
    }
}
