/*
 * Plays one randomly chosen ad placement. It picks an AdPlacementId value at random, logs it, and
 * creates an AdPresenter for it with animated hide. It then attaches logging handlers to the
 * presenter's playback-finished and done events, starts the presentation and immediately requests
 * hiding.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ads.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class PlayAdCheat : ICheat
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(PlayAdCheat));
        
        public string Name { get => "Play AD"; }
        public void Execute()
        {
            var values = Enum.GetValues(typeof(AdPlacementId));
            // Random.Range with int arguments excludes its maximum, so any index from 0 to Length
            // - 1 can be drawn. With three placements it yields 0, 1 or 2.
            var value = (AdPlacementId) values.GetValue(UnityEngine.Random.Range(0, values.Length));

            LOGGER.LogInfo("Playing ad: {0}", value);
            
            var presenter = new AdPresenter(value)
            {
                AnimatedHide = true
            };
            
            presenter.OnPlaybackFinished += (result) => LOGGER.LogInfo("Presentation finished: " + result);
            presenter.OnDone += () => LOGGER.LogInfo("Done!");
            
            presenter.StartPresentation();
            presenter.RequestHide();
        }
    }
}
