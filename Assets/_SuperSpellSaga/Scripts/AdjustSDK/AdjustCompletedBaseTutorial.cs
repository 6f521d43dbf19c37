/*
 * Forwards one tutorial milestone to Adjust. The constructor registers the object with the shared
 * TrackingService under "TutorialLevelFinish". Each matching event it receives becomes an Adjust
 * event sent through the owning AdjustTrackingService.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tracking;
using com.adjust.sdk;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.AdjustSDK
{
    internal class AdjustCompletedBaseTutorial : ITrackingService
    {
        private AdjustTrackingService adjustTrackingService;

        internal AdjustCompletedBaseTutorial(AdjustTrackingService adjustTrackingService)
        {
            this.adjustTrackingService = adjustTrackingService;
            GlobalContext.GetService<TrackingService>().RegisterTrackingService("TutorialLevelFinish", this);
        }
        
        public void SendTrackingData(TrackingData trackingData)
        {
            // Compares as text, so only the exact string "4" sends the event; every other level
            // index is dropped without effect.
            if (trackingData.Attributes["LevelIndex"] == "4")
            {
                AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_BASE_TUTORIAL");
                adjustTrackingService.Send(adjustEvent);
            }
        }
    }
}
