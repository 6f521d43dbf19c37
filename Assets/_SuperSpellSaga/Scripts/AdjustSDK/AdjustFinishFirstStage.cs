/*
 * Forwards one stage milestone to Adjust. The constructor registers the object with
 * TrackingService under "StageFinish". Each incoming event is checked, and a match becomes an
 * Adjust event sent through the owning AdjustTrackingService's Send.
 */
using Assets._SuperSpellSaga.Scripts.Features.Purchasing.Entities.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tracking;
using com.adjust.sdk;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.AdjustSDK
{
    class AdjustFinishFirstStage : ITrackingService
    {
        private AdjustTrackingService adjustTrackingService;

        internal AdjustFinishFirstStage(AdjustTrackingService adjustTrackingService)
        {
            this.adjustTrackingService = adjustTrackingService;
            GlobalContext.GetService<TrackingService>().RegisterTrackingService("StageFinish", this);
        }
        
        public void SendTrackingData(TrackingData trackingData)
        {
            // A plain string comparison, so only StageId "563" fires; the other stages are
            // ignored.
            if (trackingData.Attributes["StageId"] == "563")
            {
                AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_FIRST_STAGE");
                adjustTrackingService.Send(adjustEvent);
            }
        }
    }
}
