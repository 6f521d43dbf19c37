/*
 * Sends a clan_interaction record for a spell point request. It carries the action
 * training_spell_request_send, the spell definition id as SpellId, the owning hero's definition
 * id, and the clan's name, tag, member count and score. The donation record above uses the same
 * action name.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class ClanRequestSpellpointsTrackingEvent : ABaseTrackingEvent<Clan, SpellVO>
	{
		public override void OnEventReceived(Clan clan, SpellVO spell)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "clan_interaction";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Attributes.Add("clan_name", clan.Name);
			trackingData.Attributes.Add("clan_id", clan.Tag);
			trackingData.Attributes.Add("action", "training_spell_request_send");
			trackingData.Attributes.Add("SpellId", spell.SpellDefinition.Id.ToString());
			trackingData.Attributes.Add("hero_id", spell.Owner.Owner.Definition.Id.ToString());
			trackingData.Metrics = new Dictionary<string, float>();
			trackingData.Metrics.Add("total_member_count", clan.MemberStorage.MemberCount);
			trackingData.Metrics.Add("clan_vp", clan.Score);
			Send(trackingData);
		}
	}
}
