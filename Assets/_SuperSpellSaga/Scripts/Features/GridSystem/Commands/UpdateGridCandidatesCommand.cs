/*
 * Refreshes the candidate highlight state of every entry in the local player's grid. While input
 * is running and the local player's preview spell chain for the current action chain holds at
 * least one entry, the input service fills a reused set with candidate entries. Each grid entry
 * outside the chain is then marked IsCandidate if it is in that set and None otherwise. Entries
 * already in the chain get None. When input is idle or the chain is empty, every entry is reset to
 * None.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands
{
    using System.Collections.Generic;
    using System.Linq;
	using GameUtilities.Communication.Commands.api;
    using GameUtilities.Communication.Registries.impl;
    using Assets._SuperSpellSaga.Scripts.Features.Common.api;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
    using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
    using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;

    public class UpdateGridCandidatesCommand : ICommand
    {
        /// <summary>
        /// This set is reused across Execute calls, so no set is allocated per update.
        /// MatchInputService.GetCandidates fills it, and it is only read when the chain is
        /// non-empty.
        /// </summary>
        private readonly HashSet<IGridEntry> candidatesList;

        public UpdateGridCandidatesCommand()
        {
            candidatesList = new HashSet<IGridEntry>();
        }

        public void Execute()
        {
            var localPlayer = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
            var grid = GlobalContext.GetModel<IGridModel>().GetGrid(localPlayer);

            // If input is idle, the highlights are cleared rather than left from the last chain,
            // so nothing stays lit after input ends.
            if (GlobalContext.GetModel<IMatchPlayerInputModel>().IsInputRunning)
            {
                var chainId = GlobalContext.GetModel<IMatchActionModel>().GetCurrentActionChainId(localPlayer);
                var spellChain = GlobalContext.GetModel<IMatchPlayerInputModel>().GetPlayerInputState(localPlayer).GetPreviewSpellChain(chainId);
                // An empty chain has nothing to extend from, so it takes the same reset path as
                // idle input.
                if (spellChain.ChainLength > 0)
                {
                    GlobalContext.GetService<MatchInputService>().GetCandidates(spellChain, grid, candidatesList);
                    foreach (var entry in grid.GetEntries())
                    {
                        var candidateState = ECandidateStates.None;
                        // Entries already in the chain keep None, so only entries outside it that
                        // appear in the candidate set are set to IsCandidate.
                        if (!spellChain.ContainsEntry(entry))
                        {
                            candidateState = candidatesList.Contains(entry) ? ECandidateStates.IsCandidate : ECandidateStates.None;
                        }
                        // Every entry receives a state on every update, including an unchanged
                        // None, so listeners see repeated values.
                        entry.Attachment.InteractionEventDispatcher.SetCandidateState(candidateState);
                    }
                }
                else
                {
                    ResetCandidateStates(grid.GetEntries());
                }
            }
            else
            {
                ResetCandidateStates(grid.GetEntries());
            }
        }

        /// <summary>
        /// Sends None to each entry's dispatcher, which clears any highlight left from an earlier
        /// update.
        /// </summary>
        private void ResetCandidateStates(List<Entries.impl.GridEntry> entries)
        {
            foreach (var entry in entries)
            {
                entry.Attachment.InteractionEventDispatcher.SetCandidateState(ECandidateStates.None);
            }
        }
    }
}
