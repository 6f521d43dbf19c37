/*
 * Sends a clan_interaction record with the action join for the given clan, with its name, tag,
 * member count and score.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using impl = GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class ClanJoinedTrackingEvent : ABaseTrackingEvent<Clan>
	{
		public override void OnEventReceived(Clan clan)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "clan_interaction";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Attributes.Add("clan_name", clan.Name);
			trackingData.Attributes.Add("clan_id", clan.Tag);
			// The role is the level of the local user's member entry, found by player tag, so the
			// user is expected to be in this clan's member storage already. The empty-string
			// prefix turns the level into text.
			trackingData.Attributes.Add("clan_role", "" + clan.MemberStorage.GetClanMember(impl.GlobalContext.GetModel<IGameState>().User.PlayerTag).Level);
			trackingData.Attributes.Add("action", "join");
			trackingData.Metrics = new Dictionary<string, float>();
			trackingData.Metrics.Add("total_member_count", clan.MemberStorage.MemberCount);
			trackingData.Metrics.Add("clan_vp", clan.Score);
			Send(trackingData);
		}
	}
}
