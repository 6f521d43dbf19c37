/*
 * Shows one toast. SetToast fills in the localized message and shows the icon container only when
 * the toast has an icon. Show is a coroutine that waits a frame, fires the animator's Show
 * trigger, and ends once the Show state on layer 0 has been entered and then left.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Toasts.Widgets
{
    public class ToastWidget : AWidget
    {
        [SerializeField] private Image icon;

        [SerializeField] private GameObject iconContainer;

        [SerializeField] private LocalizedTextComponent messageLabel;

        [SerializeField] private Animator animator;

        public void SetToast(ToastVO toast)
        {
            messageLabel.SetText(toast.Message);
            // With no icon the container is hidden, so a sprite from an earlier toast is not
            // shown.
            if (toast.Icon != null)
            {
                iconContainer.SetActive(true);
                icon.sprite = toast.Icon;
            }
            else
            {
                iconContainer.SetActive(false);
            }
        }

        public IEnumerator Show()
        {
            yield return null;
            animator.SetTrigger("Show");
            yield return new WaitForAnimationStateEnter(animator, "Show", 0);
            yield return new WaitForAnimationStateLeave(animator, "Show", 0);
        }
    }
}
