/*
 * Base for effects that react when their token's owner takes damage. While attached, it listens to
 * the global PlayerReceivedDamageSignal, ignores damage aimed at other players and calls the
 * subclass's parameterless OnDamageTaken hook.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Signals.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
	public abstract class AOnDamageTakenTokenEffect : ATokenEffect
	{
		protected abstract void OnDamageTaken();

		protected override void AttachTo(TokenEntryAttachment token)
		{
			// The subscription lasts from AttachTo until Detach, whether that detach is
			// cleanup-only or not.
			GlobalContext.GetSignal<PlayerReceivedDamageSignal>().AddListener(OnDamageTaken);
			base.AttachTo(token);
		}

		protected override void Detach(bool isCleanupOnly)
		{
			GlobalContext.GetSignal<PlayerReceivedDamageSignal>().RemoveListener(OnDamageTaken);
			base.Detach(isCleanupOnly);
		}

		private void OnDamageTaken(DamageResult player)
		{
			// The null check skips signals that arrive while no token is attached.
			if (token != null && player.Target == token.Owner)
			{
				OnDamageTaken();
			}
		}
	}
}
