/*
 * When a tutorial level starts, sends TutorialLevelStart with the level index, then a Tutorial
 * record whose action is TutorialBattle_ plus the index and _Start, such as
 * TutorialBattle_2_Start.
 */
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class TutorialLevelStartTrackingEvent : ABaseTrackingEvent<TutorialLevelDefinition>
    {
        #region Protected methods

        public override void OnEventReceived(TutorialLevelDefinition tutorialLevelDefinition)
        {
            var trackingData = new TrackingData
            {
                TrackingName = "TutorialLevelStart"
            };

            trackingData.Attributes = new Dictionary<string, string>();
            trackingData.Attributes.Add("LevelIndex", tutorialLevelDefinition.LevelIndex.ToString());

            Send(trackingData);

            SendFlareTutorialProgress(tutorialLevelDefinition);
        }

        private void SendFlareTutorialProgress(TutorialLevelDefinition tutorialLevelDefinition)
        {
            var trackingData = new TrackingData
            {
                TrackingName = "Tutorial"
            };

            // Concatenation formats the index with its ToString, so level 0 gives
            // TutorialBattle_0_Start.
            trackingData.Attributes.Add("action", "TutorialBattle_" + tutorialLevelDefinition.LevelIndex + "_Start");

            Send(trackingData);
        }

        #endregion
    }
}
