/*
 * Sends one Tutorial record per update, with the received tutorial sequence definition's name as
 * the action.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class TutorialProgressUpdatedTrackingEvent : ABaseTrackingEvent<ATutorialSequenceDefinition>
    {
        #region Protected methods

        public override void OnEventReceived(ATutorialSequenceDefinition tutorial)
        {
            var trackingData = new TrackingData
            {
                TrackingName = "Tutorial"
            };

            // The action is the definition's name, so renaming the definition changes the tracked
            // action.
            trackingData.Attributes.Add("action", tutorial.name);

            Send(trackingData);
        }

        #endregion
    }
}
