/*
 * Base class for effects that live on a token. The ITokenEffect entry points bind and unbind a
 * TokenEntryAttachment, subscribe to its timer-reset and interaction signals, and call the
 * protected AttachTo and Detach hooks that subclasses override. Each token signal is mapped by a
 * virtual handler onto an ETokenEvents value and re-dispatched through OnEventOccured, which the
 * audio players and visualizers listen to. The hooks run while the token property is set, so
 * subclasses can read it there.
 */
using UnityUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
	public abstract class ATokenEffect : ITokenEffect
	{
		private readonly Signal<ETokenEvents> tokenEventSignal = new Signal<ETokenEvents>();
		public ISignal<ETokenEvents> OnEventOccured => tokenEventSignal;
		protected TokenEntryAttachment token { get; private set; }

		void ITokenEffect.AttachTo(TokenEntryAttachment newToken)
		{
			if (token != null)
			{
				// Removes the old token's listeners, then calls the protected hook.
				RemoveTokenListeners();
				Detach(false);
				token = null;
			}
			// Spawned fires on every call, even when newToken is null and before the new token is
			// stored.
			FireEvent(ETokenEvents.Spawned);
			if (newToken != null)
			{
				token = newToken;
				// token is assigned before the hook runs so subclasses can use the property inside
				// AttachTo.
				AttachTo(token);
				token.OnTimerResetSignal.AddListener(OnTimerReset);
				token.InteractionEventDispatcher.OnConsumedSignal.AddListener(OnTokenConsumed);
				token.InteractionEventDispatcher.UsedByEffectSignal.AddListener(OnUsedByEffect);
				token.InteractionEventDispatcher.AddedToSpellChainSignal.AddListener(OnAddedToChain);
				token.InteractionEventDispatcher.RemovedFromSpellChainSignal.AddListener(OnRemovedFromChain);
			}
		}

		void ITokenEffect.Detach(bool isCleanupOnly)
		{
			// A second call, or a call before any attach, does nothing because token is null.
			if (token != null)
			{
				// Destroyed is dispatched before listeners are cleared so views can still react to
				// it; a cleanup-only detach skips it.
				if (!isCleanupOnly)
				{
					FireEvent(ETokenEvents.Destroyed);
				}
				// This drops every outside listener, so a later attach starts with none, and
				// events fired from a subclass's Detach hook reach nobody.
				tokenEventSignal.ClearListeners();
				RemoveTokenListeners();
				Detach(isCleanupOnly);
				token = null;
			}
		}

		private void RemoveTokenListeners()
		{
			token.OnTimerResetSignal.RemoveListener(OnTimerReset);
			token.InteractionEventDispatcher.OnConsumedSignal.RemoveListener(OnTokenConsumed);
			token.InteractionEventDispatcher.UsedByEffectSignal.RemoveListener(OnUsedByEffect);
			token.InteractionEventDispatcher.AddedToSpellChainSignal.RemoveListener(OnAddedToChain);
			token.InteractionEventDispatcher.RemovedFromSpellChainSignal.RemoveListener(OnRemovedFromChain);
		}

		protected virtual void AttachTo(TokenEntryAttachment token)
		{
		}

		protected virtual void Detach(bool isCleanupOnly)
		{
		}

		/// <summary>
		/// Each virtual handler only fires its matching event, so an override that skips the base
		/// call also skips the event.
		/// </summary>
		protected virtual void OnTimerReset()
		{
			FireEvent(ETokenEvents.TimerReset);
		}

		protected void FireEvent(ETokenEvents eventType)
		{
			tokenEventSignal.Dispatch(eventType);
		}

		protected virtual void OnTokenConsumed(SpellCastVO cast)
		{
			FireEvent(ETokenEvents.Consumed);
		}

		protected virtual void OnRemovedFromChain()
		{
			FireEvent(ETokenEvents.RemovedFromSpellChain);
		}

		protected virtual void OnAddedToChain(ISpellChain chain)
		{
			FireEvent(ETokenEvents.AddedToSpellChain);
		}

		protected virtual void OnUsedByEffect()
		{
			FireEvent(ETokenEvents.UsedByEffect);
		}
	}
}
