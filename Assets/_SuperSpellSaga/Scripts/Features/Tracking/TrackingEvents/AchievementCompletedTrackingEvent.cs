/*
 * Sends one achievements record with the action Earned and the stat type's enum name as
 * achievement_id; the claimed handler above sends the matching Claimed record.
 */
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class AchievementCompletedTrackingEvent : ABaseTrackingEvent<EPlayerStatTypes>
	{
		public override void OnEventReceived(EPlayerStatTypes statType)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "achievements";
			trackingData.Attributes.Add("action", "Earned");
			trackingData.Attributes.Add("achievement_id", statType.ToString());
			Send(trackingData);
		}
	}
}
