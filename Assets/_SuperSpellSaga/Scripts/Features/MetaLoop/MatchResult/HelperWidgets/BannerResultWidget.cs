/*
 * Shows and hides the result banner by toggling an Animator bool.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets
{
    /// <summary>
    /// The result banner (victory, defeat) that opens the match result.
    /// </summary>
    public class BannerResultWidget : ResultFlowWidget
    {
        /// <summary>
        /// Hashed once and reused, so each call avoids a string lookup.
        /// </summary>
        private static readonly int IsVisibleParameter = Animator.StringToHash("IsVisible");

        [SerializeField]
        private Animator animator;

        protected override void Show()
        {
            animator.SetBool(IsVisibleParameter, true);
            // OnShown is called right after the bool is set, not when the animation ends.
            OnShown();
        }

        protected override void Hide()
        {
            animator.SetBool(IsVisibleParameter, false);
            // OnHidden is likewise called at once, without waiting for the animation.
            OnHidden();
        }
    }
}
