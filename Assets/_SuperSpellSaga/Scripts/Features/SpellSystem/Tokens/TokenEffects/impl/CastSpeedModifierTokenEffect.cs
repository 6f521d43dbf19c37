/*
 * Speeds up or slows down its owner's spell casts by a tick amount. A non-consumable token
 * registers its CastSpeedModifier with the owner through a global signal for as long as it is
 * attached. A consumable token instead rewrites the duration of the single cast that consumes it.
 * Global cast-queue, cast-start and cast-finish signals, filtered to the owner, drive the
 * EffectApplied, EffectStarted and EffectFinished events, and queuing a spell of the token's mana
 * type can reset the token's timer.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Signals.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.CastSpeedModifier;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
	public class CastSpeedModifierTokenEffect : ATokenEffect
	{
		private readonly ObscuredBool resetTimerOnCast;
		private readonly Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.CastSpeedModifier.CastSpeedModifier castSpeedModifier;

		public CastSpeedModifierTokenEffect(ObscuredInt tickModifier, ObscuredBool resetTimerOnCast)
		{
			this.resetTimerOnCast = resetTimerOnCast;
			castSpeedModifier = new Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.CastSpeedModifier.CastSpeedModifier(tickModifier);
		}

		protected override void AttachTo(TokenEntryAttachment tokenAttachment)
		{
			GlobalContext.GetSignal<AddSpellToCastQeueSignal>().AddListener(OnSpellAddedToCastQueue);
			GlobalContext.GetSignal<SpellCastStartedSignal>().AddListener(OnSpellCastStarted);
			GlobalContext.GetSignal<SpellCastFinishedSignal>().AddListener(OnSpellCastFinished);
			// token and tokenAttachment are the same object here, since the base class stores the
			// token before calling this hook.
			if (!token.IsConsumable)
			{
				GlobalContext.GetSignal<AddCastSpeedModifierSignal>().Dispatch(token.Owner, castSpeedModifier);
			}
			else
			{
				token.InteractionEventDispatcher.OnConsumedSignal.AddListener(OnConsumed);
			}
			// If the owner is already mid-cast at attach time, EffectStarted fires now because the
			// start signal for that cast has already passed.
			if (GlobalContext.GetModel<IMatchCastModel>().IsCastingSpell(tokenAttachment.Owner))
			{
				FireEvent(ETokenEvents.EffectStarted);
			}
		}

		private void OnSpellCastStarted(SpellCastVO cast)
		{
			if (cast.Caster == token.Owner)
			{
				FireEvent(ETokenEvents.EffectStarted);
			}
		}

		private void OnSpellCastFinished(SpellCastVO cast)
		{
			if (cast.Caster == token.Owner)
			{
				FireEvent(ETokenEvents.EffectFinished);
			}
		}

		private void OnSpellAddedToCastQueue(SpellCastVO cast)
		{
			if (cast.Caster == token.Owner)
			{
				// The timer resets only when the option is on and the queued spell's mana type Id
				// equals the token's; EffectApplied fires for every owner cast either way.
				if ((bool)resetTimerOnCast && cast.Spell.ManaType.Id == token.ManaType.Id)
				{
					token.ResetTimer();
				}
				FireEvent(ETokenEvents.EffectApplied);
			}
		}

		protected override void Detach(bool isCleanupOnly)
		{
			// This branch mirrors AttachTo; a cleanup-only detach skips the removal signal but
			// still unsubscribes all global listeners.
			if (!token.IsConsumable)
			{
				if (!isCleanupOnly)
				{
					GlobalContext.GetSignal<RemoveCastSpeedModifierSignal>().Dispatch(token.Owner, castSpeedModifier);
				}
			}
			else
			{
				token.InteractionEventDispatcher.OnConsumedSignal.RemoveListener(OnConsumed);
			}
			GlobalContext.GetSignal<AddSpellToCastQeueSignal>().RemoveListener(OnSpellAddedToCastQueue);
			GlobalContext.GetSignal<SpellCastStartedSignal>().RemoveListener(OnSpellCastStarted);
			GlobalContext.GetSignal<SpellCastFinishedSignal>().RemoveListener(OnSpellCastFinished);
			base.Detach(isCleanupOnly);
		}

		private void OnConsumed(SpellCastVO castVo)
		{
			// The consuming cast's CastDurationTicks is replaced by the modified value, so only
			// that cast is affected.
			castVo.CastDurationTicks = castSpeedModifier.Modify(castVo.Caster, castVo.Spell, castVo.CastDurationTicks);
		}
	}
}
