/*
 * Shows an upgrade amount as a localized number and drives its visibility and animation through
 * two animator bools, whose hashes are computed once. SetUpgradeAmount can also derive visibility
 * from the amount.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class UpgradeWidget : AWidget
    {
        private static readonly int IsVisible = Animator.StringToHash("IsVisible");
        private static readonly int IsAnimated = Animator.StringToHash("IsAnimated");

        [SerializeField]
        private LocalizedTextComponent amountTxt;
        [SerializeField]
        private Animator animator;

        public void SetVisible(bool isVisible)
        {
            animator.SetBool(IsVisible, isVisible);
        }

        public void SetAnimated(bool isAnimated)
        {
            animator.SetBool(IsAnimated, isAnimated);
        }

        public void SetUpgradeAmount(int amount, bool updateVisibility)
        {
            amountTxt.SetText(new LocalizedNumber(amount));

            if (updateVisibility)
            {
                // Visible only for positive amounts, so 0 or a negative amount hides the widget.
                SetVisible(amount > 0);
            }
        }
    }
}
