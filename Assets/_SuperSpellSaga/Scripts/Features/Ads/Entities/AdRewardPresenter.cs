/*
 * Runs one rewarded ad placement and turns its outcome into a single OnDone event. The constructor
 * wraps the placement in an AdPresenter, and Start begins playback. When playback succeeds, the
 * supplied callback is asked for a reward promise; any other result hides the presenter and
 * finishes with the presenter's own Result. A received reward opens a rewards dialog, either at
 * once if the presenter is already waiting for close or after its presentation ends, and closing
 * that dialog finishes with Succeeded. A rejected reward request hides the presenter and finishes
 * with NotRewarded, and every finish disposes the presenter after raising OnDone.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.Ads.Entities
{
    public class AdRewardPresenter : IDisposable
    {
        /// <summary>
        /// Raised only from Finish, with the final result and the stored reward, which is still
        /// null unless a reward arrived first.
        /// </summary>
        public event Action<EAdResults, Reward> OnDone;

        /// <summary>
        /// Invoked only after successful playback; its promise decides between the reward dialog
        /// and a NotRewarded finish.
        /// </summary>
        public delegate IPromise<Reward> RewardRequestCallback();

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AdRewardPresenter));

        private readonly AdPresenter presenter;
        private readonly AdPlacementId adPlacementId;

        private RewardRequestCallback requestRewardCallback;
        private Reward reward;

        public AdRewardPresenter(AdPlacementId id, RewardRequestCallback requestRewardCallback)
        {
            adPlacementId = id;
            this.requestRewardCallback = requestRewardCallback;

            presenter = new AdPresenter(adPlacementId);
            presenter.AnimatedHide = false;
            // Playback results can only arrive here after Start has called StartPresentation.
            presenter.OnPlaybackFinished += OnPlaybackFinished;
        }

        public void Dispose()
        {
            CleanUp();
        }

        public void Start()
        {
            presenter.StartPresentation();
        }

        private void OnPlaybackFinished(EAdResults result)
        {
            if (result == EAdResults.Succeeded)
            {
                LOGGER.LogInfo("Requesting reward");

                requestRewardCallback()
                    .Then(OnRewardReceived)
                    .Catch(OnRewardRequestFailed);
            }
            else
            {
                LOGGER.LogInfo("Ad failed.");

                // Subscribing before the hide request ensures the presenter's completion is
                // caught; Finish then passes on the presenter's own non-success Result.
                presenter.OnDone += OnPresenterFinishedAfterFail;
                HidePresenter();
            }
        }

        private void OnRewardReceived(Reward reward)
        {
            LOGGER.LogInfo("Reward received!");

            this.reward = reward;

            if (presenter.State == EAdPresentationStates.WaitingForClose)
            {
                ShowReward(reward);
            }
            else
            {
                LOGGER.LogInfo("Delaying show because presenter hasnt finished yet.");

                // The finished signal carries the reward right away, while the dialog itself is
                // held back until the presentation ends.
                GlobalContext.GetSignal<AdFinishedSignal>().Dispatch(adPlacementId, AdViewAction.finished, reward);

                // The lambda captures the received reward, so the dialog opens with it whenever
                // the presenter raises OnPresentationFinished.
                presenter.OnPresentationFinished += () =>
                {
                    ShowReward(reward);
                };
            }
        }

        private void OnRewardRequestFailed(Exception exception)
        {
            LOGGER.LogInfo("Reward request failed.");

            // Same ordering as the playback-failure path: subscribe first, then request the hide
            // that leads to the presenter's OnDone.
            presenter.OnDone += OnPresenterFinishedAfterRewardFail;
            HidePresenter();
        }

        private void Finish(EAdResults result)
        {
            LOGGER.LogInfo("Presentation finished: {0}", result);

            // Listeners see the result before CleanUp disposes the presenter.
            OnDone.TryInvoke(result, reward);
            CleanUp();
        }

        private void ShowReward(Reward reward)
        {
            LOGGER.LogInfo("Showing reward");

            var context = new RewardsDialogContext()
            {
                RewardPromise = Promise<Reward>.Resolved(reward),
                PresentationFinishedCallback = HidePresenter,
                DialogClosedCallback = OnRewardDialogClosed
            };

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(context);
        }

        private void HidePresenter()
        {
            presenter.RequestHide();
        }

        private void OnRewardDialogClosed()
        {
            LOGGER.LogInfo("Reward dialog closed. Done.");

            // Reaching this point means both playback and the reward request succeeded.
            Finish(EAdResults.Succeeded);
        }

        private void CleanUp()
        {
            presenter.Dispose();
            requestRewardCallback = null;
        }

        private void OnPresenterFinishedAfterFail()
        {
            Finish(presenter.Result);
        }

        private void OnPresenterFinishedAfterRewardFail()
        {
            Finish(EAdResults.NotRewarded);
        }
    }
}
