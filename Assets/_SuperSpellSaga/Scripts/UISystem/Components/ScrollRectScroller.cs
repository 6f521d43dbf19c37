using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Components
{
    /// <summary>
    /// Moves a scroll rect to a normalized position or to a target inside its content, at once or
    /// tweened with the scroll parameters' duration and ease. A target is brought to the middle of
    /// the viewport as far as the content allows.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectScroller : MonoBehaviour
    {
        private ScrollRect scrollRect;

        private Tween scrollTween;

        public ScrollRect ScrollRect
        {
            get
            {
                if (scrollRect == null)
                {
                    scrollRect = this.RequireComponent<ScrollRect>();
                }
                return scrollRect;
            }
        }

        /// <summary>
        /// A zero duration moves at once; otherwise a running scroll is replaced by the new one.
        /// The finished callback runs when the position is reached.
        /// </summary>
        public void ScrollTo(Vector2 normalizedPosition, ScrollParams scrollParams)
        {
            StopScrolling();

            if (scrollParams.Duration <= 0f)
            {
                ScrollRect.normalizedPosition = normalizedPosition;
                if (scrollParams.FinishedCallback != null)
                {
                    scrollParams.FinishedCallback();
                }
                return;
            }

            Vector2 startPosition = ScrollRect.normalizedPosition;
            float progress = 0f;
            scrollTween = DOTween.To(() => progress, value =>
                {
                    progress = value;
                    ScrollRect.normalizedPosition = Vector2.LerpUnclamped(startPosition, normalizedPosition, value);
                }, 1f, scrollParams.Duration)
                .SetEase(scrollParams.Ease)
                .OnComplete(() =>
                {
                    scrollTween = null;
                    if (scrollParams.FinishedCallback != null)
                    {
                        scrollParams.FinishedCallback();
                    }
                });
        }

        public void ScrollTo(RectTransform target, ScrollParams scrollParams)
        {
            ScrollTo(GetNormalizedPosition(target), scrollParams);
        }

        public void JumpTo(Vector2 normalizedPosition)
        {
            ScrollTo(normalizedPosition, ScrollParams.Instant());
        }

        public void JumpTo(RectTransform target)
        {
            JumpTo(GetNormalizedPosition(target));
        }

        public Vector2 GetNormalizedPosition(RectTransform target)
        {
            return WorldToNormalized(target.position);
        }

        /// <summary>
        /// The normalized scroll position that centers the world position in the viewport, clamped
        /// to 0..1 per axis. An axis along which the content does not exceed the viewport keeps
        /// its current position.
        /// </summary>
        public Vector2 WorldToNormalized(Vector3 worldPosition)
        {
            RectTransform content = ScrollRect.content;
            RectTransform viewport = ScrollRect.viewport != null ? ScrollRect.viewport : (RectTransform)ScrollRect.transform;
            Rect contentRect = content.rect;
            Rect viewportRect = viewport.rect;
            Vector3 localPosition = content.InverseTransformPoint(worldPosition);
            Vector2 current = ScrollRect.normalizedPosition;

            float scrollableWidth = contentRect.width - viewportRect.width;
            float scrollableHeight = contentRect.height - viewportRect.height;

            float x = scrollableWidth > 0f
                ? Mathf.Clamp01((localPosition.x - contentRect.xMin - viewportRect.width * 0.5f) / scrollableWidth)
                : current.x;
            float y = scrollableHeight > 0f
                ? Mathf.Clamp01((localPosition.y - contentRect.yMin - viewportRect.height * 0.5f) / scrollableHeight)
                : current.y;

            return new Vector2(x, y);
        }

        /// <summary>
        /// Turns dragging by the player on or off; with stopScrolling, a running scroll and the
        /// scroll rect's own movement stop too.
        /// </summary>
        public void SetScrollable(bool isScrollable, bool stopScrolling)
        {
            ScrollRect.enabled = isScrollable;
            if (stopScrolling)
            {
                StopScrolling();
            }
        }

        public void StopScrolling()
        {
            if (scrollTween != null)
            {
                scrollTween.Kill();
                scrollTween = null;
            }
            ScrollRect.StopMovement();
        }

        private void OnDestroy()
        {
            if (scrollTween != null)
            {
                scrollTween.Kill();
                scrollTween = null;
            }
        }
    }
}
