/*
 * Overlay that moves onto a target rect, matches its size, then shows itself and plays its
 * animation. Hide stops the animation and deactivates it again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public class RectTransformHighlighter : MonoBehaviour
    {
        [SerializeField] private Animation animator;

        public void Highlight(RectTransform target)
        {
            var rectTransform = transform as RectTransform;
            rectTransform.position = target.position;
            // This equals the target's size only when this object's anchors coincide.
            rectTransform.sizeDelta = target.rect.size;

            gameObject.SetActive(true);
            animator.Play();
        }

        public void Hide()
        {
            animator.Stop();
            gameObject.SetActive(false);
        }
    }
}
