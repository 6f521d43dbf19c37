using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services
{
    /// <summary>
    /// Answers questions about spell chains under the match's spell chain rule set.
    /// </summary>
    public class MatchInputService : IService
    {
        private readonly IMatchPlayerInputModel inputModel;

        public MatchInputService(IMatchPlayerInputModel inputModel)
        {
            this.inputModel = inputModel;
        }

        /// <summary>
        /// isCompleted checks the chain as a finished chain rather than one still being built.
        /// </summary>
        public bool IsSpellChainValid(ISpellChain spellChain, bool isCompleted)
        {
            return inputModel.SpellChainRuleSet.IsSpellChainValid(spellChain, isCompleted);
        }

        /// <summary>
        /// An entry already consumed by an earlier chain is never added to a chain in the making;
        /// the committed chain (an executing action chain) takes the entries its own earlier
        /// preview chain holds.
        /// </summary>
        public bool CanEntryBeAddedToSpellChain(ISpellChain spellChain, IGridEntry entry)
        {
            bool committed = spellChain == inputModel.GetPlayerInputState(spellChain.Owner).CurrentSpellChain;
            return (committed || !HasEntryBeenConsumed(entry)) && inputModel.SpellChainRuleSet.CanEntryBeAdded(spellChain, entry);
        }

        /// <summary>
        /// Replaces the set's content with the grid entries that could be added to the chain.
        /// </summary>
        public void GetCandidates(ISpellChain spellChain, IGameGrid grid, ISet<IGridEntry> candidates)
        {
            candidates.Clear();
            foreach (IGridEntry entry in grid.GetEntries())
            {
                if (CanEntryBeAddedToSpellChain(spellChain, entry))
                {
                    candidates.Add(entry);
                }
            }
        }

        /// <summary>
        /// The preview chain of the player's current action chain.
        /// </summary>
        public SpellChain GetCurrentPreviewSpellChain(SuperSpellPlayer player)
        {
            int chainId = GlobalContext.GetModel<IMatchActionModel>().GetCurrentActionChainId(player);
            return inputModel.GetPlayerInputState(player).GetPreviewSpellChain(chainId);
        }

        /// <summary>
        /// Asks the input state of the player whose grid holds the entry.
        /// </summary>
        public bool HasEntryBeenConsumed(IGridEntry entry)
        {
            return inputModel.GetPlayerInputState(entry.Grid.Owner).HasEntryBeenConsumed(entry);
        }
    }
}
