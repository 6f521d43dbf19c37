/*
 * When requested spell points are collected, sends a clan_interaction record with the action
 * training_spell_request_finished, the user's clan, the spell and its hero. It then sends a
 * currency_earned record for the reward, with transfer_spell as both source id and category.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using impl = GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class ClanCollectedSpellsTrackingEvent : ABaseTrackingEvent<SpellVO, Reward>
	{
		public override void OnEventReceived(SpellVO spell, Reward reward)
		{
			// The clan is read from the global game state and used without a check, so the user is
			// expected to be in a clan when this fires.
			Clan clan = impl.GlobalContext.GetModel<IGameState>().User.Clan;
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "clan_interaction";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Attributes.Add("clan_name", clan.Name);
			trackingData.Attributes.Add("clan_id", clan.Tag);
			trackingData.Attributes.Add("action", "training_spell_request_finished");
			trackingData.Attributes.Add("SpellId", spell.SpellDefinition.Id.ToString());
			trackingData.Attributes.Add("hero_id", spell.Owner.Owner.Definition.Id.ToString());
			trackingData.Metrics = new Dictionary<string, float>();
			trackingData.Metrics.Add("total_member_count", clan.MemberStorage.MemberCount);
			trackingData.Metrics.Add("clan_vp", clan.Score);
			Send(trackingData);
			CurrencyEarnedTrackingEvent currencyEarnedTrackingEvent = new CurrencyEarnedTrackingEvent("transfer_spell", "transfer_spell", reward);
			currencyEarnedTrackingEvent.Send();
		}
	}
}
