/*
 * Sends a changed_name record with the names before and after the change as old_name and new_name,
 * and no metrics.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class ChangedNameTrackingEvent : ABaseTrackingEvent<string, string>
	{
		public override void OnEventReceived(string before, string after)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "changed_name";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Attributes.Add("old_name", before);
			trackingData.Attributes.Add("new_name", after);
			Send(trackingData);
		}
	}
}
