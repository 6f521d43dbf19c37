/*
 * Adds an Animator bool parameter that follows the selected state, on top of the base tab button's
 * label colouring.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.TabViews
{
    public class AnimatedTabBarButton : TabBarButton
    {
        [SerializeField]
        protected Animator animator;

        public override void SetSelected(bool isSelected)
        {
            base.SetSelected(isSelected);
            animator.SetBool("IsSelected", isSelected);
        }
    }
}
