/*
 * Attaches a charge-bar modifier to its token's owner and reports when the owner's charge can
 * still grow. A non-consumable token dispatches AddChargeBarModifierSignal on attach and
 * RemoveChargeBarModifierSignal on a full detach; a consumable one only listens for the token
 * being consumed. While attached, XP gains and casts refused for lack of mana fire EffectApplied,
 * but only for an owner below max level.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Signals.api;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.SpellChargeModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
	public class ChargeBarModifierTokenEffect : ATokenEffect
	{
		private readonly ChargeBarModifier chargeBarModifier;

		public ChargeBarModifierTokenEffect(ObscuredInt chargeBarModifier)
		{
			this.chargeBarModifier = new ChargeBarModifier(chargeBarModifier);
		}

		protected override void AttachTo(TokenEntryAttachment tokenAttachment)
		{
			GlobalContext.GetSignal<PlayerReceivedXpSignal>().AddListener(OnPlayerReceivedXp);
			GlobalContext.GetSignal<NoManaForSpellCastSignal>().AddListener(OnNoManaForSpellCast);
			if (!token.IsConsumable)
			{
				GlobalContext.GetSignal<AddChargeBarModifierSignal>().Dispatch(token.Owner, chargeBarModifier);
			}
			else
			{
				token.InteractionEventDispatcher.OnConsumedSignal.AddListener(OnConsumed);
			}
		}

		protected override void Detach(bool isCleanupOnly)
		{
			GlobalContext.GetSignal<PlayerReceivedXpSignal>().RemoveListener(OnPlayerReceivedXp);
			GlobalContext.GetSignal<NoManaForSpellCastSignal>().RemoveListener(OnNoManaForSpellCast);
			// A cleanup-only detach keeps the modifier registered, while the XP and mana listeners
			// above are always dropped.
			if (!token.IsConsumable)
			{
				if (!isCleanupOnly)
				{
					GlobalContext.GetSignal<RemoveChargeBarModifierSignal>().Dispatch(token.Owner, chargeBarModifier);
				}
			}
			else
			{
				token.InteractionEventDispatcher.OnConsumedSignal.RemoveListener(OnConsumed);
			}
			base.Detach(isCleanupOnly);
		}

		private void OnConsumed(SpellCastVO castVo)
		{
			Debug.LogError("NOT IMPLEMENTED");
		}

		private void OnPlayerReceivedXp(PlayerXpVO data)
		{
			// Events for a player at max level, or for any other player, fire nothing.
			if (!data.Player.HasMaxLevel && data.Player == token.Owner)
			{
				FireEvent(ETokenEvents.EffectApplied);
			}
		}

		private void OnNoManaForSpellCast(SuperSpellPlayer player)
		{
			// Same filter as the XP handler, applied to casts refused for lack of mana.
			if (!player.HasMaxLevel && player == token.Owner)
			{
				FireEvent(ETokenEvents.EffectApplied);
			}
		}
	}
}
