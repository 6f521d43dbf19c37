/*
 * Forwards one area milestone to Adjust. The constructor registers the object with TrackingService
 * under "AreaFinish". Each incoming event is checked, and a match becomes an Adjust event sent
 * through the owning AdjustTrackingService.
 */
using Assets._SuperSpellSaga.Scripts.Features.Purchasing.Entities.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tracking;
using com.adjust.sdk;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.AdjustSDK
{
    internal class AdjustFinishFirstArea : ITrackingService
    {
        private AdjustTrackingService adjustTrackingService;

        internal AdjustFinishFirstArea(AdjustTrackingService adjustTrackingService)
        {
            this.adjustTrackingService = adjustTrackingService;
            GlobalContext.GetService<TrackingService>().RegisterTrackingService("AreaFinish", this);
        }
        
        public void SendTrackingData(TrackingData trackingData)
        {
            // Matches only the exact text "550"; any other AreaId produces no Adjust event.
            if (trackingData.Attributes["AreaId"] == "550")
            {
                AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_FIRST_AREA");
                adjustTrackingService.Send(adjustEvent);
            }
        }
    }
}
