/*
 * Drives a badge's look. Text goes through a localized text component, and a set of GameObjects is
 * switched on or off with it. Visibility and looping animation are set as bool parameters on an
 * Animator. SetText and SetNoText share one toggle, so setting text always turns the text objects
 * back on first.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.TabViews
{
    public class NotificationBadge : MonoBehaviour
    {
        [SerializeField] private LocalizedTextComponent badgeTxt = null;
        [SerializeField] private Animator animator = null;
        [SerializeField] private GameObject[] textVisuals = null;

        public void SetText(ILocalizedText text)
        {
            SetTextVisible(true);
            // The text objects are turned on even when no text component is assigned; in that case
            // only the write is skipped.
            if (badgeTxt != null)
            {
                badgeTxt.SetText(text);
            }
        }

        public void SetNoText()
        {
            SetTextVisible(false);
        }

        public void SetVisible(bool isVisible)
        {
            animator.SetBool("BadgeVisible", isVisible);
        }

        public void SetAnimated(bool animated)
        {
            animator.SetBool("BadgeAnimated", animated);
        }

        private void SetTextVisible(bool isVisible)
        {
            foreach (var textVisual in textVisuals)
            {
                textVisual.SetActive(isVisible);
            }
        }
    }
}
