/*
 * Sends a "ktplay" record with action "opened" and no metrics whenever the event is received.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class KTplayOpenedTrackingEvent : AEmptyTrackingEvent
	{
		public override void OnEventReceived()
		{
			var trackingData = new TrackingData { TrackingName = "ktplay" };

			trackingData.Attributes.Add("action", "opened");
            
			Send(trackingData);
		}
	}
}
