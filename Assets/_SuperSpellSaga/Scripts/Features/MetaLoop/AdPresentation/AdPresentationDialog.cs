/*
 * Presents an ad through an Animator state machine, while a controller taken from the opening
 * context does the ad work. Opening hides challenge notifications, hands the controller three
 * callbacks and sets IsVisible. From then on, listeners on animator state entries run each step:
 * celestial intro and outro, muting audio and playing the ad, reporting the presentation finished,
 * and finally closing. The controller's results come back through OnPlaybackFinished,
 * OnErrorOccured and Hide, which set animator parameters or show the error panel. Audio is muted
 * when the Show Ad state is entered and re-enabled when playback ends or the dialog closes.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AdPresentation
{
    public class AdPresentationDialog : ADialog, INotifyableDialog
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof (AdPresentationDialog));

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private ErrorPanel errorPanel;
        [SerializeField]
        private CelestialAnimator celestial;

        private IAdPresentationController controller;

        /// <summary>
        /// Hashes of the parameter and state names. They must match the Animator controller
        /// exactly, or the SetBool and SetTrigger calls and the state listeners will not hit
        /// anything.
        /// </summary>
        private static class AnimatorParameters
        {
            public static readonly int IsVisible = Animator.StringToHash("IsVisible");
            public static readonly int HideOutro = Animator.StringToHash("HideOutro");
            public static readonly int AdFinishedTrigger = Animator.StringToHash("AdFinished");
            public static readonly int ShowErrorTrigger = Animator.StringToHash("ShowError");

            public static readonly int ShowAdState = Animator.StringToHash("Show Ad");
            public static readonly int OutroShowState = Animator.StringToHash("Outro Show");
            public static readonly int IntroState = Animator.StringToHash("Intro");
            public static readonly int OutroIdleState = Animator.StringToHash("Outro Idle");
            public static readonly int ClosedState = Animator.StringToHash("Closed");
            public static readonly int OutroHideState = Animator.StringToHash("Outro Hide");
        }

        protected override void InitializeView()
        {
            base.InitializeView();
            Banderole = null;
            CurrencyBar = null;

            // Every confirm button on the error panel ends the presentation the same way.
            foreach (var confirmButton in errorPanel.ConfirmButtons)
            {
                confirmButton.AddListener(OnErrorConfirmed);
            }

            // Each state entry maps to one step. Intro and Outro Show start celestial animations,
            // Outro Hide hides it, Show Ad starts playback, Outro Idle reports the presentation
            // finished, and Closed tears down and closes.
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.IntroState, OnStartIntro);
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.OutroShowState, OnStartOutro);
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.OutroHideState, OnHideOutro);
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.ShowAdState, OnShowAd);
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.OutroIdleState, OnOutroShown);
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.ClosedState, OnHidden);
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            // Challenge notifications are hidden while the ad runs, and NotificationAllowed also
            // refuses every type.
            GlobalContext.GetSignal<HideIngameNotificationsSignal>().Dispatch(ENotificationType.Challenge, false);

            var context = GetContext<AdPresentationDialogContext>();
            if (context != null)
            {
                controller = context.Controller;
                // The controller reports back through these three callbacks: the playback result,
                // an error code, and a request to hide, either animated or not.
                controller.SetCallbacks(OnPlaybackFinished, OnErrorOccured, Hide);
            }
            else
            {
                // Without a context the animations still run, but no ad is played and no
                // controller is told anything.
                controller = null;
            }

            // Setting IsVisible starts the show sequence, and every later step follows from the
            // state-entry listeners.
            animator.SetBool(AnimatorParameters.IsVisible, true);
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Re-enables audio in case the dialog closes while Show Ad had muted it.
            GlobalContext.GetService<AudioPlayerService>().SetAudioEnabled(this, true);
            controller = null;
        }

        public bool NotificationAllowed(ENotificationType type)
        {
            return false;
        }

        protected override void OnBackButtonPressed()
        {
        }

        private void OnShowAd()
        {
            // Audio is muted as soon as Show Ad is entered, even when there is no controller.
            GlobalContext.GetService<AudioPlayerService>().SetAudioEnabled(this, false);
            
            if (controller != null)
            {
                controller.PlayAd();
            }
        }

        private void OnPlaybackFinished(EAdResults result)
        {
            // Unity's overloaded equality makes this true once the dialog's object has been
            // destroyed, so a late callback stops here.
            if (this == null)
            {
                return;
            }

            // Audio is restored before the checks below, so it comes back even when the view is
            // gone.
            GlobalContext.GetService<AudioPlayerService>().SetAudioEnabled(this, true);

            if (gameObject == null || animator == null)
            {
                LOGGER.LogWarning("Reloading Game after finished watching an ad!");
                return;
            }
            // Success advances the animator through AdFinished. Every other result goes through
            // ShowAdFailedError.
            if (result == EAdResults.Succeeded)
            {
                animator.SetTrigger(AnimatorParameters.AdFinishedTrigger);
            }
            else
            {
                ShowAdFailedError(result);
            }
        }

        private void ShowAdFailedError(EAdResults result)
        {
            // ErrorOccured shows no panel here, because OnErrorOccured shows its own message for
            // coded errors.
            if (result == EAdResults.ErrorOccured)
            {
                return;
            }

            ILocalizedText desc;
            // NotRewarded gets its own text, and any other failed result falls back to the default
            // text.
            if (result == EAdResults.NotRewarded)
            {
                desc = new LocalizedText("label_notRewarded_adError");
            }
            else
            {
                desc = new LocalizedText("label_defaultDesc_adError");
            }

            ShowError(desc);
        }

        private void OnStartOutro()
        {
            celestial.PlayOutro();
        }

        private void OnStartIntro()
        {
            celestial.PlayIntro();
        }

        private void OnOutroShown()
        {
            if (controller != null)
            {
                controller.OnPresentationFinished();
            }
        }

        private void OnHideOutro()
        {
            celestial.Hide();
        }

        /// <summary>
        /// The controller calls this to hide the dialog. animated=false also snaps the celestial to
        /// hidden at once, while animated=true leaves that to the Outro Hide state via HideOutro.
        /// </summary>
        private void Hide(bool animated)
        {
            animator.SetBool(AnimatorParameters.HideOutro, animated);
            animator.SetBool(AnimatorParameters.IsVisible, false);

            if (!animated)
            {
                celestial.HideInstantly();
            }
        }

        /// <summary>
        /// Runs when the animator enters Closed. It forces the celestial hidden, tells the
        /// controller, then closes the dialog.
        /// </summary>
        private void OnHidden()
        {
            celestial.HideInstantly();
            if (controller != null)
            {
                controller.OnHidden();
            }
            RequestClose();
        }

        private void OnErrorOccured(int errorCode)
        {
            ILocalizedText message;
            // Maps error codes to texts: 520 gives the no-internet text, 524 or 526 the
            // limit-reached text, and any other code, such as 500, the default text.
            switch (errorCode)
            {
                case 520:
                {
                    message = new LocalizedText("label_noInternetDesc_adError");
                    break;
                }
                case 524:
                case 526:
                {
                    message = new LocalizedText("label_limitReachedDesc_adError");
                    break;
                }
                default:
                    message = new LocalizedText("label_defaultDesc_adError");
                    break;
            }

            ShowError(message);
        }

        private void ShowError(ILocalizedText errorMessage)
        {
            // The text is set before ShowError fires, so the panel appears with the new message.
            errorPanel.DescriptionTxt.SetText(errorMessage);

            animator.SetTrigger(AnimatorParameters.ShowErrorTrigger);
        }

        /// <summary>
        /// Confirming an error reports the presentation finished, the same call as reaching Outro
        /// Idle.
        /// </summary>
        private void OnErrorConfirmed()
        {
            if (controller != null)
            {
                controller.OnPresentationFinished();
            }
        }

        /// <summary>
        /// Serializable so the panel's text and buttons can be assigned in the Inspector as one
        /// group.
        /// </summary>
        [System.Serializable]
        private class ErrorPanel
        {
            public LocalizedTextComponent DescriptionTxt;
            public BaseButton[] ConfirmButtons;
        }
    }
}
