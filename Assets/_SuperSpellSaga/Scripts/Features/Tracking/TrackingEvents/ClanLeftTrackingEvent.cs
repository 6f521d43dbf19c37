/*
 * Sends a clan_interaction record with the action leave and the clan's name, tag, member count and
 * score. Unlike join and remove, it carries no clan_role, so it never looks up the user's member
 * entry.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using GameUtilities.Communication.Registries;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class ClanLeftTrackingEvent : ABaseTrackingEvent<Clan>
	{
		public override void OnEventReceived(Clan clan)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "clan_interaction";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Attributes.Add("clan_name", clan.Name);
			trackingData.Attributes.Add("clan_id", clan.Tag);
			trackingData.Attributes.Add("action", "leave");
			trackingData.Metrics = new Dictionary<string, float>();
			trackingData.Metrics.Add("total_member_count", clan.MemberStorage.MemberCount);
			trackingData.Metrics.Add("clan_vp", clan.Score);
			Send(trackingData);
		}
	}
}
