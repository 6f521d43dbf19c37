/*
 * Sends an ad_view record whose action and location attributes are the enum names of the ad action
 * and the placement. No metrics are added, and the attributes dictionary is replaced with a new
 * one before the two adds.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class AdViewEvent : ABaseTrackingEvent<AdPlacementId, AdViewAction>
	{
		public override void OnEventReceived(AdPlacementId placementId, AdViewAction action)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "ad_view";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Attributes.Add("action", action.ToString());
			trackingData.Attributes.Add("location", placementId.ToString());
			Send(trackingData);
		}
	}
}
