/*
 * After a clan is created, sends a clan_interaction record with the action create. It then sends a
 * purchase_item record for the creation, whose gold_spent is the clan creation cost configured in
 * the game database.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using GameUtilities.Communication.Registries;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class CreatedClanTrackingEvent : ABaseTrackingEvent<Clan>
	{
		public override void OnEventReceived(Clan clan)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "clan_interaction";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Attributes.Add("clan_name", clan.Name);
			trackingData.Attributes.Add("clan_id", clan.Tag);
			trackingData.Attributes.Add("action", "create");
			trackingData.Metrics = new Dictionary<string, float>();
			// The member count is fixed at 1 rather than read from the clan, and no clan_vp metric
			// is sent.
			trackingData.Metrics.Add("total_member_count", 1f);
			Send(trackingData);
			SendPurchaseEvent(clan);
		}

		private void SendPurchaseEvent(Clan clan)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "purchase_item";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Attributes.Add("item_id", "clan_create");
			trackingData.Attributes.Add("item_category", "clan");
			trackingData.Attributes.Add("location", "clan_dialog");
			trackingData.Attributes.Add("clan_name", clan.Name);
			trackingData.Attributes.Add("clan_tag", clan.Tag);
			trackingData.Attributes.Add("clan_status", clan.Status.ToString());
			trackingData.Attributes.Add("clan_region", clan.Region.RegionCode);
			trackingData.Metrics = new Dictionary<string, float>();
			trackingData.Metrics.Add("quantity", 1f);
			// The cost is the setup value read from the database at send time, not an amount taken
			// from this event.
			trackingData.Metrics.Add("gold_spent", GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<GameDatabaseModel>().Database.UserSetup.ClanCreationCost);
			Send(trackingData);
		}
	}
}
