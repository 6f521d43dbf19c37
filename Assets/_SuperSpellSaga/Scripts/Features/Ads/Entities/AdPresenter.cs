/*
 * Drives one rewarded-ad presentation for a placement as a state machine, from confirmation
 * through playback to hiding, using an AdPlayer obtained from AdService. StartPresentation opens
 * either a confirmation dialog or, when no ad is available, a popup whose close ends the run as
 * NotAvailable. On confirmation it opens the presentation dialog with itself as controller. The
 * explicit IAdPresentationController members are then the entry points for playing the ad, ending
 * the outro and reporting the hide. Ad refreshing in AdService is switched off with this presenter
 * as anchor for the whole run and switched back on in Finish.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Services;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AdConfirmation;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AdPresentation;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using Assets._SuperSpellSaga.Scripts.Meta.Ads;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Common;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Ads.Entities
{
    public class AdPresenter : IAdPresentationController, IDisposable
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AdPresenter));

        private readonly AdPlacementId adPlacementId;
        private readonly AdPlayer player;

        /// <summary>
        /// Supplied through SetCallbacks; invoked with AnimatedHide once a hide is requested and
        /// the state is WaitingForClose.
        /// </summary>
        private Action<bool> hideCallback;

        /// <summary>
        /// Remembers a hide requested too early, so FinishPresentation can replay it once the state
        /// reaches WaitingForClose.
        /// </summary>
        private bool hideRequested;

        public event Action OnDone;
        public event Action OnPresentationFinished;
        public event Action<EAdResults> OnPlaybackFinished;
        public event Action<EAdPresentationStates> OnStateUpdated;
        public event Action<int> OnErrorOccured;

        
        public EAdPresentationStates State { get; private set; }
        public EAdResults Result { get; private set; }


        /// <summary>
        /// Passed to the hide callback to choose whether hiding is animated.
        /// </summary>
        public bool AnimatedHide { get; set; }


        public AdPresenter(AdPlacementId id)
        {
            player = GlobalContext.GetService<AdService>()
                .CreatePlayer(id);
            adPlacementId = id;

            State = EAdPresentationStates.None;
            Result = EAdResults.None;
        }

        #region IDisposable

        public void Dispose()
        {
            CleanUp();
        }

        #endregion

        public void StartPresentation()
        {
            // Only a presenter still in state None may start; Finish moves it to Done, so a
            // presenter cannot be started again.
            if (State != EAdPresentationStates.None)
            {
                LOGGER.LogWarning("AdPresenter already started.");
                return;
            }
            // OnUpdateAdTimer in AdService checks this flag before refreshing offers; Finish sets
            // it back for this same anchor.
            GlobalContext.GetService<AdService>().AdUpdatingEnabled.SetValue(this, false);

            if (player.IsPlayable)
            {
                LOGGER.LogInfo("Start ad presentation");

                // The offered signal, like the declined signal later, goes out only for the
                // quest_boost placement.
                if (AdPlacementId.quest_boost.Equals(adPlacementId))
                {
                    GlobalContext.GetSignal<AdOfferedSignal>().Dispatch(adPlacementId, AdViewAction.offered);
                }

                UpdateState(EAdPresentationStates.Confirmation);

                AdConfirmationDialogContext context = new AdConfirmationDialogContext {
                    ResultCallback = OnConfirmationResultReceived
                };

                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<AdConfirmationDialog>(context);
            }
            else
            {
                LOGGER.LogInfo($"Ad player not available for placement {player.PlacementId}.");

                PopUpDialogContext dialogContext = new PopUpDialogContext();

                dialogContext.HeaderText = new LocalizedText("label_adsUnavailable_popUpHeader");
                dialogContext.MessageText = new LocalizedText("label_adsUnavailable_popUpDesc");
                dialogContext.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, OnAdsUnavailablePopUpClosed));

                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(dialogContext);
            }
        }

        /// <summary>
        /// Ends a presentation that never played: the result events fire and Finish runs at once,
        /// skipping WaitingForClose and the hide callback.
        /// </summary>
        private void FinishFailedPresentation(EAdResults result)
        {
            Result = result;
            OnPlaybackFinished.TryInvoke(Result);
            OnPresentationFinished.TryInvoke();
            Finish();
        }

        public void RequestHide()
        {
            hideRequested = true;
            // Hiding happens only in WaitingForClose; in earlier states only the flag is kept, and
            // FinishPresentation replays it later.
            if (State == EAdPresentationStates.WaitingForClose)
            {
                LOGGER.LogInfo("Hiding requested.");
                hideCallback.TryInvoke(AnimatedHide);
            }
        }

        /// <summary>
        /// The playback and error callbacks are added to the events, while the hide callback
        /// replaces any earlier one.
        /// </summary>
        void IAdPresentationController.SetCallbacks(Action<EAdResults> playbackFinishedCallback, Action<int> errorCallback, Action<bool> hideCallback)
        {
            OnPlaybackFinished += playbackFinishedCallback;
            OnErrorOccured += errorCallback;
            this.hideCallback = hideCallback;
        }

        void IAdPresentationController.PlayAd()
        {
            // Ignored unless the intro is showing, so a repeated call cannot start the player
            // twice.
            if (State == EAdPresentationStates.PlaybackIntro)
            {
                UpdateState(EAdPresentationStates.Playing);
                // The player's events are subscribed only here, right before Play, so results
                // arrive only for confirmed playbacks.
                player.OnPlaybackFinished += OnAdPlayerFinishedPlaying;
                player.OnErrorOccured += OnPlaybackErrorOccured;
                player.Play();
            }
        }

        private void OnPlaybackErrorOccured(AdPlaybackError error)
        {
            // Only the numeric ErrorCode is forwarded to listeners.
            OnErrorOccured.TryInvoke(error.ErrorCode);
        }

        void IAdPresentationController.OnPresentationFinished()
        {
            FinishPresentation();
        }
        
        /// <summary>
        /// The state moves to WaitingForClose before hideRequested is checked, because RequestHide
        /// invokes the hide callback only in that state.
        /// </summary>
        private void FinishPresentation()
        {
            LOGGER.LogInfo("Presentation finished.");
            UpdateState(EAdPresentationStates.WaitingForClose);
            OnPresentationFinished.TryInvoke();

            if (hideRequested)
            {
                RequestHide();
            }

        }

        private void OnAdFailedPopUpClosed()
        {
            FinishPresentation();
        }

        void IAdPresentationController.OnHidden()
        {
            Finish();
        }

        /// <summary>
        /// The presentation dialog receives this presenter as its controller and drives the
        /// remaining steps through the interface members.
        /// </summary>
        private void PresentAd()
        {
            UpdateState(EAdPresentationStates.PlaybackIntro);

            AdPresentationDialogContext context = new AdPresentationDialogContext()
            {
                Controller = this,
            };

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<AdPresentationDialog>(context);
        }

        private void UpdateState(EAdPresentationStates state)
        {
            // Setting the current state again raises no event.
            if (state != State)
            {
                State = state;
                LOGGER.LogInfo($"State updated: {state}");
                OnStateUpdated.TryInvoke(state);
            }
        }

        /// <summary>
        /// The updating flag is restored and OnDone raised before CleanUp nulls every event, so
        /// OnDone subscribers still receive it.
        /// </summary>
        private void Finish()
        {
            LOGGER.LogInfo($"Presentation finished with result {Result}");
            UpdateState(EAdPresentationStates.Done);

            GlobalContext.GetService<AdService>().AdUpdatingEnabled.SetValue(this, true);
            OnDone.TryInvoke();
            CleanUp();
        }

        #region Callbacks

        private void OnAdsUnavailablePopUpClosed()
        {
            FinishFailedPresentation(EAdResults.NotAvailable);
        }

        /// <summary>
        /// A decline ends the run through FinishFailedPresentation with Declined, so no
        /// presentation dialog is opened.
        /// </summary>
        private void OnConfirmationResultReceived(bool confirmed)
        {
            if (confirmed)
            {
                PresentAd();
            }
            else
            {
                LOGGER.LogInfo("Ad not confirmed.");

                if (AdPlacementId.quest_boost.Equals(adPlacementId))
                {
                    GlobalContext.GetSignal<AdDeclinedSignal>().Dispatch(adPlacementId, AdViewAction.declined);
                }
                FinishFailedPresentation(EAdResults.Declined);
            }
        }

        /// <summary>
        /// A non-successful result requests hiding while the state is still Playing, which only
        /// sets hideRequested. The hide then runs when the controller reports the outro finished. A
        /// success leaves hiding to a later public RequestHide call.
        /// </summary>
        private void OnAdPlayerFinishedPlaying(EAdResults result)
        {
            LOGGER.LogInfo($"Ad Playback finished: {result}");

            Result = result;

            if (result != EAdResults.Succeeded)
            {
                RequestHide();
            }

            UpdateState(EAdPresentationStates.PlaybackOutro);
            OnPlaybackFinished.TryInvoke(Result);
        }

        #endregion

        /// <summary>
        /// Clears all subscribers and the hide callback so a finished or disposed presenter raises
        /// nothing further.
        /// </summary>
        private void CleanUp()
        {
            OnDone = null;
            OnPresentationFinished = null;
            OnPlaybackFinished = null;
            OnStateUpdated = null;
            hideCallback = null;
            OnErrorOccured = null;
        }
    }
}
