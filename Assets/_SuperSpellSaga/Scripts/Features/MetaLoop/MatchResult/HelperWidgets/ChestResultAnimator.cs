using System;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets
{
    /// <summary>
    /// A reward chest shown in a result or reward intro. Show and Hide drive its animator's
    /// visibility; OnShown fires when its show animation reports that it has finished (an
    /// animation event calling Event_Shown).
    /// </summary>
    public class ChestResultAnimator : MonoBehaviour
    {
        private static readonly int IsVisibleParameter = Animator.StringToHash("IsVisible");

        [SerializeField]
        private Animator animator;

        public event Action OnShown;

        public Animator Animator => animator;

        public void Show()
        {
            gameObject.SetActive(true);
            animator.SetBool(IsVisibleParameter, true);
        }

        public void Hide()
        {
            animator.SetBool(IsVisibleParameter, false);
        }

        /// <summary>
        /// Called by name from the show animation's last frame.
        /// </summary>
        private void Event_Shown()
        {
            OnShown.TryInvoke();
        }
    }
}
