/*
 * When the model's UpdateTokens flag is set, ages every token that tracks its lifetime by one tick
 * and destroys those that have run out. A destroyed token is logged, removed from the model and
 * announced with a DestroyGridEntrySignal, all with Timeout as the source. An expired token stays
 * while its grid entry sits in the owner's current spell chain; it is destroyed on a later run
 * once that is no longer true.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Models;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Commands
{
	public class UpdateTokensCommand : ICommand
	{
		private readonly TokenModel model;
		private readonly List<TokenEntryAttachment> tokenContainer;

		public UpdateTokensCommand(TokenModel model)
		{
			this.model = model;
			// Reusable buffer kept across runs so each Execute avoids a new allocation; 10 is only
			// the starting capacity and the list grows beyond it.
			tokenContainer = new List<TokenEntryAttachment>(10);
		}

		public void Execute()
		{
			if (model.UpdateTokens)
			{
				// Iterates a snapshot because model.Tokens.Remove below would otherwise change the
				// collection being enumerated.
				tokenContainer.AddRange(model.Tokens);
				foreach (var token in tokenContainer)
				{
					if (!token.UpdateLifeTime)
					{
						continue;
					}
					
					// A token created on the current tick is not aged: created at tick 5, it is
					// not decremented on tick 5 but is on tick 6.
					if (token.GridEntry.CreationTick < GlobalContext.GetModel<IMatchStateModel>().CurrentTick)
					{
						token.RemainingLifeTimeTicks = token.RemainingLifeTimeTicks - 1;
					}

					// Uses <= 0 because a locked token keeps counting down below zero and must
					// still expire once it is unlocked.
					if (token.RemainingLifeTimeTicks <= 0 && !IsTokenLocked(token))
					{
						GlobalContext.GetService<MatchLogger>().Log(new DestroyTokenEvent(EDestructionSources.Timeout,
							token.GridEntry.Coordinates), token.Owner);
						
						model.Tokens.Remove(token);
						GlobalContext.GetSignal<DestroyGridEntrySignal>().Dispatch(token.GridEntry,
							new GridEntryDestroyEventVO(EDestructionSources.Timeout, token.Owner, token.ManaType));
					}
				}
				
				// Empties the snapshot so the next run does not process these tokens a second
				// time.
				tokenContainer.Clear();
			}
		}
		
		/// <summary>
		/// A token counts as locked while its grid entry is part of its owner's current spell
		/// chain.
		/// </summary>
		private bool IsTokenLocked(TokenEntryAttachment tokenEntry)
		{
			var playerInput = GlobalContext.GetModel<IMatchPlayerInputModel>().GetPlayerInputState(tokenEntry.Owner);
			return ((ISpellChain) playerInput.CurrentSpellChain).ContainsEntry(tokenEntry.GridEntry);
		}
	}
}
