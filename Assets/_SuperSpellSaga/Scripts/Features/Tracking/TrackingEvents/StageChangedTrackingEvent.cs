/*
 * Turns a stage change into tracking records: StageFinish for the old stage, then StageStart for
 * the new one, followed by a user_progress record with new_stage. Stage names come from the stage
 * definitions in the game database, and the indices come from MapProgressService. An unchanged
 * stage sends nothing.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class StageChangedTrackingEvent : ABaseTrackingEvent<int, int>
    {
        #region Protected methods

        public override void OnEventReceived(int oldValue, int newValue)
        {
            if (oldValue == newValue)
            {
                return;
            }

            var gameDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database;

            // Finish is sent before start, so the old stage's record precedes the new stage's
            // records.
            OnStageFinish(oldValue, gameDatabase);
            OnStageStart(newValue, gameDatabase);
        }

        private void OnStageStart(int stageId, GameDatabase database)
        {
            var service = GlobalContext.GetService<MapProgressService>();

            var trackingData = new TrackingData
            {
                TrackingName = "StageStart"
            };

            trackingData.Attributes.Add("Stage", database.GetStageDefinition(stageId).StageName);
            trackingData.Attributes.Add("StageId", stageId.ToString());
            // StageAreaIndex is the stage's number within the current area and AreaIndex is the
            // current area's index. Both are read from the progress service at the moment of
            // sending.
            trackingData.Metrics.Add("StageAreaIndex", service.GetStageNumber(service.GetCurrentAreaId(), stageId));
            trackingData.Metrics.Add("AreaIndex", service.GetCurrentAreaIndex());

            Send(trackingData);

            UpdateUserProgress(stageId);
        }

        private void UpdateUserProgress(int stageId)
        {
            var trackingData = new TrackingData();
            trackingData.TrackingName = "user_progress";
            trackingData.Attributes.Add("new_stage", stageId.ToString());

            Send(trackingData);
        }

        private void OnStageFinish(int stageId, GameDatabase database)
        {
            var trackingData = new TrackingData
            {
                TrackingName = "StageFinish"
            };

            trackingData.Attributes.Add("Stage", database.GetStageDefinition(stageId).StageName);
            trackingData.Attributes.Add("StageId", stageId.ToString());

            Send(trackingData);
        }

        #endregion
    }
}
