/*
 * Reports the observed tutorial progress as a TutorialProgress record whose Progress attribute is
 * the new value, not the difference; unchanged values send nothing.
 */
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class TutorialProgressChangedTrackingEvent : AObservableTrackingEvent<int>
    {
        #region Protected methods

        public override void OnEventReceived(int oldValue, int newValue)
        {
            if (oldValue == newValue)
            {
                return;
            }

            var trackingData = new TrackingData
            {
                TrackingName = "TutorialProgress"
            };

            trackingData.Attributes = new Dictionary<string, string>();
            trackingData.Attributes.Add("Progress", newValue.ToString());

            Send(trackingData);
        }

        #endregion
    }
}
