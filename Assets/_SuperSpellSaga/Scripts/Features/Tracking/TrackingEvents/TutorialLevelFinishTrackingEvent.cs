/*
 * When a tutorial level finishes, sends TutorialLevelFinish with the level index, then a Tutorial
 * record whose action is TutorialBattle_ plus that index, such as TutorialBattle_2.
 */
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class TutorialLevelFinishTrackingEvent : ABaseTrackingEvent<TutorialLevelDefinition>
    {
        #region Protected methods

        public override void OnEventReceived(TutorialLevelDefinition tutorialLevelDefinition)
        {
            var trackingData = new TrackingData
            {
                TrackingName = "TutorialLevelFinish"
            };

            trackingData.Attributes = new Dictionary<string, string>();
            trackingData.Attributes.Add("LevelIndex", tutorialLevelDefinition.LevelIndex.ToString());

            Send(trackingData);

            SendFlareTutorialProgress(tutorialLevelDefinition);
        }

        /// <summary>
        /// Matches the start event's helper except for the _Start suffix, so the start and finish
        /// of a level share one action prefix.
        /// </summary>
        private void SendFlareTutorialProgress(TutorialLevelDefinition tutorialLevelDefinition)
        {
            var trackingData = new TrackingData
            {
                TrackingName = "Tutorial"
            };

            trackingData.Attributes.Add("action", "TutorialBattle_" + tutorialLevelDefinition.LevelIndex);

            Send(trackingData);
        }

        #endregion
    }
}
