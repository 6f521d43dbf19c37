/*
 * Handles a spell point donation to a clan member with three sends, in order. First comes a
 * clan_interaction record with the target's tag. Next is a purchase_item record for the donation.
 * Last is a currency_earned record for the reward.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using impl = GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class ClanDonatedSpellsTrackingEvent : ABaseTrackingEvent<SpellSharingData, Reward>
	{
		public override void OnEventReceived(SpellSharingData data, Reward reward)
		{
			// The clan comes from the user's global game state rather than from the donation data,
			// and it is used without a null check.
			Clan clan = impl.GlobalContext.GetModel<IGameState>().User.Clan;
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "clan_interaction";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Attributes.Add("clan_name", clan.Name);
			trackingData.Attributes.Add("clan_id", clan.Tag);
			trackingData.Attributes.Add("action", "training_spell_request_send");
			trackingData.Attributes.Add("SpellId", data.RequestedSpell.SpellDefinition.Id.ToString());
			trackingData.Attributes.Add("hero_id", data.RequestedSpell.Owner.Owner.Definition.Id.ToString());
			trackingData.Attributes.Add("target_player_tag", data.TargetMember.Tag);
			trackingData.Metrics = new Dictionary<string, float>();
			trackingData.Metrics.Add("total_member_count", clan.MemberStorage.MemberCount);
			trackingData.Metrics.Add("clan_vp", clan.Score);
			Send(trackingData);
			SendPurchaseEvent(data, reward);
			// Here the source id is the spell definition id and the category is transfer_spell;
			// when reward is null, no currency record is sent.
			new CurrencyEarnedTrackingEvent(data.RequestedSpell.SpellDefinition.Id.ToString(), "transfer_spell", reward).Send();
		}

		private void SendPurchaseEvent(SpellSharingData data, Reward reward)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "purchase_item";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Attributes.Add("item_id", data.RequestedSpell.SpellDefinition.Id.ToString());
			trackingData.Attributes.Add("item_category", "transfer_spell");
			trackingData.Attributes.Add("location", "clan_dialog");
			trackingData.Attributes.Add("target_player_tag", data.TargetMember.Tag);
			trackingData.Metrics = new Dictionary<string, float>();
			// The donated amount is reported as both quantity and spellpoints_spent, and the
			// income as gold_earned. For example, 10 points donated for 50 gold gives quantity 10,
			// spellpoints_spent 10 and gold_earned 50.
			trackingData.Metrics.Add("quantity", data.Amount);
			trackingData.Metrics.Add("spellpoints_spent", data.Amount);
			trackingData.Metrics.Add("gold_earned", data.Income);
			Send(trackingData);
		}
	}
}
