/*
 * Sends a "ktplay" record with action "closed" and the time spent as a float count of seconds.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class KTplayClosedTrackingEvent : ABaseTrackingEvent<TimeSpan>
	{
		public override void OnEventReceived(TimeSpan timeSpentInKtplay)
		{
			var trackingData = new TrackingData { TrackingName = "ktplay" };
			
			trackingData.Attributes.Add("action", "closed");
			// TotalSeconds keeps fractions, so 90.5 seconds stays 90.5 after the cast to float.
			trackingData.Metrics.Add("time_spent", (float)timeSpentInKtplay.TotalSeconds);
			
			Send(trackingData);
		}
	}
}
