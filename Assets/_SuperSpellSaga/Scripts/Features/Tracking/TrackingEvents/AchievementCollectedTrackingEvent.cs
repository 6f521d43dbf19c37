/*
 * Turns a claimed achievement into two tracking sends through the base class Send. The first is a
 * currency_earned record with the stat type's name as source and the gem reward as a metric. The
 * second is an achievements record with the action Claimed.
 */
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class AchievementCollectedTrackingEvent : ABaseTrackingEvent<EPlayerStatTypes, int>
	{
		public override void OnEventReceived(EPlayerStatTypes statType, int hcReward)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "currency_earned";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Metrics = new Dictionary<string, float>();
			trackingData.Attributes.Add("source_id", statType.ToString());
			trackingData.Attributes.Add("source_category ", "achievement");
			trackingData.Metrics.Add("gems_earned", hcReward);
			Send(trackingData);
			// The achievements record is sent after the currency record, so the two go out in that
			// order.
			SendAchievementEvent(statType);
		}

		private void SendAchievementEvent(EPlayerStatTypes statType)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "achievements";
			trackingData.Attributes.Add("action", "Claimed");
			trackingData.Attributes.Add("achievement_id", statType.ToString());
			Send(trackingData);
		}
	}
}
