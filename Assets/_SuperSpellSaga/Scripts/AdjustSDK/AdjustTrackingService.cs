/*
 * Central point for Adjust forwarding. It maps two generic tracking names to Adjust event tokens
 * and registers itself for them. It then builds the three milestone forwarders, each of which
 * registers itself and sends through this instance. Every Adjust event therefore leaves through
 * Send.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using com.adjust.sdk;
using Assets._SuperSpellSaga.Scripts.Features.Tracking;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.AdjustSDK
{
    public class AdjustTrackingService: ITrackingService
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AdjustTrackingService));

        /// <summary>
        /// Every name here must also be a key in adjustEventMapping, because SendTrackingData looks
        /// up the token by the name the event arrived under.
        /// </summary>
        private static readonly List<string> TRACKING_EVENTS = new List<string>
        {
            "StageStart",
            "open_shop"
        };

        private AdjustFinishFirstStage stageTrackingService;
        private AdjustFinishFirstArea areaTrackingService;
        private AdjustCompletedBaseTutorial baseTutorialTrackingService;
        private Dictionary<string, string> adjustEventMapping;

        public AdjustTrackingService()
        {
            adjustEventMapping = new Dictionary<string, string>
            {
                { "StageStart", "ADJUST_EVENT_TOKEN_STAGE_START" },
                { "open_shop", "ADJUST_EVENT_TOKEN_OPEN_SHOP" }
            };

            TrackingService trackingService = GlobalContext.GetService<TrackingService>();
            foreach (var eventName in TRACKING_EVENTS)
            {
                trackingService.RegisterTrackingService(eventName, this);
            }
            // Each constructor registers its forwarder with TrackingService as a side effect; the
            // fields keep the instances.
            stageTrackingService = new AdjustFinishFirstStage(this);
            areaTrackingService = new AdjustFinishFirstArea(this);
            baseTutorialTrackingService = new AdjustCompletedBaseTutorial(this);
        }

        public void Send(AdjustEvent adjustEvent)
        {
            Adjust.trackEvent(adjustEvent);
        }

        public void SendTrackingData(TrackingData trackingData)
        {
            // The Dictionary indexer throws KeyNotFoundException for a tracking name with no
            // mapping entry.
            AdjustEvent adjustEvent = new AdjustEvent(adjustEventMapping[trackingData.TrackingName]);
            Send(adjustEvent);
        }

    }

}
