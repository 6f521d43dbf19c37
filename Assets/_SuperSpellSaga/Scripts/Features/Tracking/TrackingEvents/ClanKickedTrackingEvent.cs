/*
 * Sends a clan_interaction record with the action remove when a member is removed from a clan. It
 * carries the removed member's tag as target_player_tag, plus the clan's name, tag, member count
 * and score.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using impl = GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class ClanKickedTrackingEvent : ABaseTrackingEvent<Clan, ClanMember>
	{
		public override void OnEventReceived(Clan clan, ClanMember removedMember)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "clan_interaction";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Attributes.Add("clan_name", clan.Name);
			trackingData.Attributes.Add("clan_id", clan.Tag);
			// clan_role is the level of the acting local user in this clan, found by player tag,
			// not the level of the removed member.
			trackingData.Attributes.Add("clan_role", "" + clan.MemberStorage.GetClanMember(impl.GlobalContext.GetModel<IGameState>().User.PlayerTag).Level);
			trackingData.Attributes.Add("action", "remove");
			trackingData.Attributes.Add("target_player_tag", removedMember.Tag);
			trackingData.Metrics = new Dictionary<string, float>();
			trackingData.Metrics.Add("total_member_count", clan.MemberStorage.MemberCount);
			trackingData.Metrics.Add("clan_vp", clan.Score);
			Send(trackingData);
		}
	}
}
