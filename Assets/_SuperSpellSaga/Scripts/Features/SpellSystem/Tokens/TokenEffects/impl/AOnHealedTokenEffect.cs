/*
 * Base for effects that react when their token's owner is healed. While attached, it listens to
 * the global PlayerReceivedHealSignal and passes only heals whose Player is the owner to the
 * subclass's OnOwnerHealed, along with the full PlayerHealVO.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Signals.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
	public abstract class AOnHealedTokenEffect : ATokenEffect
	{
		protected abstract void OnOwnerHealed(PlayerHealVO heal);

		protected override void AttachTo(TokenEntryAttachment token)
		{
			// Listening starts before base.AttachTo and ends in Detach, so the hook only sees
			// heals while a token is attached.
			GlobalContext.GetSignal<PlayerReceivedHealSignal>().AddListener(OnWasAnyPlayerHealed);
			base.AttachTo(token);
		}

		protected override void Detach(bool isCleanupOnly)
		{
			GlobalContext.GetSignal<PlayerReceivedHealSignal>().RemoveListener(OnWasAnyPlayerHealed);
			base.Detach(isCleanupOnly);
		}

		private void OnWasAnyPlayerHealed(PlayerHealVO healVo)
		{
			// Heals of other players, and signals arriving while no token is attached, are
			// dropped.
			if (token != null && healVo.Player == token.Owner)
			{
				OnOwnerHealed(healVo);
			}
		}
	}
}
