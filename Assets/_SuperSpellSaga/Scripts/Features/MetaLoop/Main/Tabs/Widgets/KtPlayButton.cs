/*
 * Runs the community button. The button only works while the COMMUNITY feature is unlocked. Its
 * animator shows two things: whether the KTplay service is ready, and whether that service reports
 * new activity. The widget listens to feature status changes for its whole life. It listens to the
 * three KTplay signals only while the feature is enabled; SetFeatureEnabled adds or removes those
 * listeners, and the isFeatureEnabled flag keeps them from being added twice. Every signal handler
 * ignores its argument and calls UpdateButton, which reads the current values back from the
 * services. DestroyWidget removes all of the listeners.
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.KTplay.Services;
using Assets._SuperSpellSaga.Scripts.KTplay.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets {
    public class KtPlayButton : AWidget {
        [SerializeField] private Animator animator;
        [SerializeField] private Button button;

        /// <summary>
        /// True only while the KTplay listeners are registered, so repeated enable or disable calls
        /// do not add or remove them twice.
        /// </summary>
        private bool isFeatureEnabled;

        #region Commons

        protected override void InitializeWidget() {
            base.InitializeWidget();

            // The listener is added before the current status is read, so a change reported from
            // then on goes through OnFeatureStatusChanged.
            GlobalContext.GetSignal<FeatureStatusChangedSignal>().AddListener(OnFeatureStatusChanged);
            button.onClick.AddListener(OnClicked);

            var isUnlocked = GlobalContext.GetService<FeatureService>().HasStatus(EFeatures.COMMUNITY, EFeatureStatus.UNLOCKED);
            SetFeatureEnabled(isUnlocked);
        }

        private void OnFeatureStatusChanged(EFeatures feature, EFeatureStatus status) {
            // Status changes for other features are ignored.
            if (feature == EFeatures.COMMUNITY)
                SetFeatureEnabled(status == EFeatureStatus.UNLOCKED);
        }

        /// <summary>
        /// The call is idempotent: enabling twice registers the KTplay listeners once, and
        /// disabling when already off does nothing to them. In both cases the animator is refreshed
        /// at the end.
        /// </summary>
        private void SetFeatureEnabled(bool isEnabled) {
            if (isEnabled) {
                if (!isFeatureEnabled) {
                    isFeatureEnabled = true;

                    GlobalContext.GetSignal<KTplayAvailabilityChangedSignal>().AddListener(CheckKtPlayAvailability);
                    GlobalContext.GetSignal<KTplayLoginStatusChangedSignal>().AddListener(CheckKtPlayAvailability);
                    GlobalContext.GetSignal<KTplayActivityStatusChangedSignal>().AddListener(OnActivityStatusChanged);
                }
            }
            else {
                if (isFeatureEnabled) {
                    isFeatureEnabled = false;
                    UnregisterFromSignals();
                }
            }

            UpdateButton();
        }

        private void UnregisterFromSignals() {
            GlobalContext.GetSignal<KTplayAvailabilityChangedSignal>().RemoveListener(CheckKtPlayAvailability);
            GlobalContext.GetSignal<KTplayLoginStatusChangedSignal>().RemoveListener(CheckKtPlayAvailability);
            GlobalContext.GetSignal<KTplayActivityStatusChangedSignal>().RemoveListener(OnActivityStatusChanged);
        }

        private void OnClicked() {
            // The lock is read again from FeatureService here rather than from isFeatureEnabled. A
            // locked feature shows the unlock hint toast and never reaches the KTplay check.
            if (!GlobalContext.GetService<FeatureService>().HasStatus(EFeatures.COMMUNITY, EFeatureStatus.UNLOCKED)) {
                var unlockVo = new ToastVO(new LocalizedText("label_communityUnlockDesc"));
                GlobalContext.GetSignal<ShowToastSignal>().Dispatch(unlockVo);
                return;
            }
            
            // When the feature is unlocked, there are two outcomes: the KTplay UI opens if the
            // service is ready, and otherwise a "not available" toast is shown.
            if (IsKtPlayAvailable()) {
                GlobalContext.GetService<KTplayService>().Show();
                return;
            }

            var toastVO = new ToastVO(new LocalizedText("label_ktPlayNotAvailable"));
            GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toastVO);
        }

        protected override void DestroyWidget() {
            base.DestroyWidget();

            // Runs whether or not the feature was ever enabled, so it also removes KTplay
            // listeners that may never have been added.
            UnregisterFromSignals();
            GlobalContext.GetSignal<FeatureStatusChangedSignal>().RemoveListener(OnFeatureStatusChanged);
        }

        #endregion

        /// <summary>
        /// The activity flag passed in is not used; UpdateButton reads HasNewActivity from the
        /// service itself.
        /// </summary>
        private void OnActivityStatusChanged(bool hasNewActivity) {
            UpdateButton();
        }

        private void CheckKtPlayAvailability(bool ktPlayAvailable) {
            UpdateButton();
        }

        private void UpdateButton() {
            // The button counts as available only when the feature is enabled and the service
            // reports it is ready. For example, if the feature is unlocked but the service is not
            // ready, both animator flags are false.
            var ktPlayAvailable = isFeatureEnabled && IsKtPlayAvailable();

            animator.SetBool(AnimatorParameters.IsAvailable, ktPlayAvailable);
            // New activity is shown only on an available button, so an unavailable button never
            // shows the activity marker.
            animator.SetBool(AnimatorParameters.HasNewActivity, ktPlayAvailable && GlobalContext.GetService<KTplayService>().HasNewActivity);
        }

        private bool IsKtPlayAvailable() => GlobalContext.GetService<KTplayService>().IsReadyToUse();

        private static class AnimatorParameters {
            public static readonly int IsAvailable = Animator.StringToHash("IsAvailable");
            public static readonly int HasNewActivity = Animator.StringToHash("HasNewActivity");
        }
    }
}
