/*
 * Drives a banderole's appearance only through two Animator bool parameters, Visible and Dimmed.
 * Their hashed ids are computed once in a nested static class and shared by every instance.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ftue.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Screens.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Screens.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Screens.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets
{
    public class TabBanderole : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        /// <summary>
        /// Sets Dimmed before Visible, so the banderole appears in the requested dim state. Calling
        /// Show() with no argument also clears any earlier dimming.
        /// </summary>
        public void Show(bool dimmed = false)
        {
            animator.SetBool(AnimationParams.Bool_Dimmed, dimmed);
            animator.SetBool(AnimationParams.Bool_Visible, true);
        }

        /// <summary>
        /// Changes only Dimmed and leaves visibility unchanged. Calling it with no argument removes
        /// dimming.
        /// </summary>
        public void Dim(bool dimmed = false)
        {
            animator.SetBool(AnimationParams.Bool_Dimmed, dimmed);
        }

        public void Hide()
        {
            animator.SetBool(AnimationParams.Bool_Visible, false);
        }

        /// <summary>
        /// Hashing the parameter names once means each SetBool call uses an int id instead of a
        /// string.
        /// </summary>
        protected static class AnimationParams
        {
            public static readonly int Bool_Visible
                = Animator.StringToHash("Visible");
            public static readonly int Bool_Dimmed
                = Animator.StringToHash("Dimmed");
        }
    }
}
