/*
 * Runs one rewarded ad for a quest boost and, when playback succeeds, asks the backend to add the
 * quest bonus, then reports through OnFinished whether that bonus was applied. The caller
 * subscribes to OnFinished and then calls Start. The wrapped AdPresenter reports the playback
 * result and the end of its presentation, and that end triggers Finish, which reports the result
 * and disposes this object. bonusApplied is the only state shared between the request callbacks
 * and Finish.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Signals;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class QuestAdBonusPresenter: IDisposable
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(QuestAdBonusPresenter));
        
        public event Action<bool> OnFinished;
        
        private readonly MapReward mapReward;
        private readonly AdPresenter presenter;

        /// <summary>
        /// Set only by a successful backend request; Finish reports whatever value it holds when
        /// the presentation ends.
        /// </summary>
        private bool bonusApplied;

        public QuestAdBonusPresenter(MapReward mapReward)
        {
            this.mapReward = mapReward;
            
            presenter = new AdPresenter(AdPlacementId.quest_boost);
            presenter.AnimatedHide = true;

            bonusApplied = false;
        }

        public void Start()
        {
            presenter.OnPlaybackFinished += OnPlaybackFinished;
            presenter.OnDone += OnPresentationFinished;
   
            presenter.StartPresentation();
        }
        
        private void OnPresentationFinished()
        {
            Finish();
        }

        public void Dispose()
        {
            presenter.Dispose();
            
            OnFinished = null;
        }

        private void Finish()
        {
            LOGGER.LogInfo("Quest ad presentation finished: AdResult = {0}, BonusApplied = {1}", presenter.Result, bonusApplied);
            
            // Must run before Dispose, which clears OnFinished and would otherwise drop the
            // result.
            OnFinished.TryInvoke(bonusApplied);
            
            Dispose();
        }

        private void OnPlaybackFinished(EAdResults result)
        {
            // Other results send no signal and no request, so bonusApplied stays false.
            if (result == EAdResults.Succeeded)
            {
                GlobalContext.GetSignal<QuestAdFinishedSignal>()
                    .Dispatch(AdPlacementId.quest_boost, AdViewAction.finished, mapReward);
                
                // No activity indicator here, unlike the no-ad path in the widget.
                AddQuestBonusBackendRequest.SendRequest(mapReward.Owner, withIndicator: false)
                    .Then(OnRequestSucceded)
                    .Catch(OnRequestFailed);
            }
        }

        private void OnRequestSucceded()
        {
            bonusApplied = true;
            presenter.RequestHide();
        }

        private void OnRequestFailed(Exception ex)
        {
            LOGGER.LogWarning("Request failed!");
            // Hides on failure too, leaving bonusApplied false for Finish.
            presenter.RequestHide();
        }
    }
}
