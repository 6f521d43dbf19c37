/*
 * Sends a clan_interaction record when a member's rank changes, with the target's tag, the
 * member's status as clan_role, and the clan's name, tag, member count and score.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class ClanPromoteMemberTrackingEvent : ABaseTrackingEvent<Clan, ClanMember, EClanLogEvents>
	{
		public override void OnEventReceived(Clan clan, ClanMember clanMember, EClanLogEvents type)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "clan_interaction";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Attributes.Add("clan_name", clan.Name);
			trackingData.Attributes.Add("clan_id", clan.Tag);
			// Only Promotion maps to promote; every other log event type is reported as demote.
			if (type == EClanLogEvents.Promotion)
			{
				trackingData.Attributes.Add("action", "promote");
			}
			else
			{
				trackingData.Attributes.Add("action", "demote");
			}
			trackingData.Attributes.Add("target_player_tag", clanMember.Tag);
			// Here clan_role is the target member's Status as passed in, not the local user's
			// level as in the join and remove records.
			trackingData.Attributes.Add("clan_role", clanMember.Status.ToString());
			trackingData.Metrics = new Dictionary<string, float>();
			trackingData.Metrics.Add("total_member_count", clan.MemberStorage.MemberCount);
			trackingData.Metrics.Add("clan_vp", clan.Score);
			Send(trackingData);
		}
	}
}
