/*
 * Runs once per turn phase and keeps two per-player counters in GridModel. The first counts
 * consecutive checks in which a full grid had no match, and triggers a clear once it has reached
 * two. The second counts clears that happened while the grid stayed stuck. From the fifth such
 * clear onward, clearable tokens are removed along with the other entries. A grid that is no
 * longer blocked loses its streak. A grid that has at least two empty cells, or that has a match,
 * loses its clear count.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using ClassExtensions.Extensions;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands
{
    /// <summary>
    /// Looks for any full grids that have no valid moves and clears their entries after giving the player two turns to clear
    /// the grid.
    /// </summary>
    public class ClearBlockedGridCommand : ICommand
    {
        /// <summary>
        /// Shared grid model holding the grids and both per-player counters, GridBlockedTurnCounter
        /// and NoMatchClearCounter.
        /// </summary>
        private readonly GridModel gridModel;

        public ClearBlockedGridCommand(GridModel gridModel)
        {
            this.gridModel = gridModel;
        }
        
        public void Execute()
        {
            foreach (var keyValuePair in gridModel.Grids)
            {
                if (IsBlocked(keyValuePair.Value))
                {
                    // Starting from a count of 0, the first blocked check stores 1, the second
                    // stores 2, and the third finds 2 and clears. The counter is not reset here;
                    // the next check finds the grid no longer blocked and removes it.
                    ObscuredInt counter = gridModel.GridBlockedTurnCounter.GetOrAdd(keyValuePair.Key);
                    if (counter >= 2)
                    {
                        ClearBlockedGrid(keyValuePair);
                    }
                    else
                    {
                        gridModel.GridBlockedTurnCounter[keyValuePair.Key] = counter + 1;
                    }
                }
                else
                {
                    // Any non-blocked check drops the streak, so only consecutive blocked turns
                    // count toward a clear.
                    gridModel.GridBlockedTurnCounter.Remove(keyValuePair.Key);
                }

                if (gridModel.NoMatchClearCounter.ContainsKey(keyValuePair.Key))
                {
                    // The clear count resets once the grid has room or a match. For example, a
                    // grid of Size 36 holding 34 or fewer entries resets.
                    if (keyValuePair.Value.GetEntryCount() <= keyValuePair.Value.Size - 2 ||
                        (bool)GlobalContext.GetService<GridService>()
                            .HasMatchCount(keyValuePair.Value, 1))
                    {
                        gridModel.NoMatchClearCounter.Remove(keyValuePair.Key);
                    }
                }
            }
        }

        private void ClearBlockedGrid(KeyValuePair<SuperSpellPlayer, GameGrid> grid)
        {
            // The conditions are checked again, so this method does nothing when called on a grid
            // that is not full and blocked.
            if (grid.Value.IsFull && IsBlocked(grid.Value))
            {
                ObscuredInt counter = gridModel.NoMatchClearCounter.GetOrAdd(grid.Key);
                // Counts 0 to 3 clear only non-token entries. A count of 4 or more, meaning the
                // fifth clear onward, also allows clearable tokens.
                bool clearTokens = counter >= 4;

                GridEntryDestroyEventVO destroyEvent =
                    new GridEntryDestroyEventVO(EDestructionSources.Clear, grid.Key, null);
                
                var gridEntryAttachments = new List<IGridEntry>();
                // Only remove non-token entries. Iterating a pooled copy lets entries be
                // removed from the grid while looping
                List<GridEntry> entries = ListPool<GridEntry>.GetCopy(grid.Value.GetEntries());
                foreach (var entry in entries)
                {
                    // Non-token attachments are always removed. Tokens are removed only in the
                    // late stage, and only when their definition allows board clears.
                    if (entry.Attachment.Type != EAttachmentTypes.Token || (clearTokens && IsClearableToken(entry.Attachment)))
                    {
                        grid.Value.RemoveEntry(entry.Coordinates);
                        // Removed entries are collected so that the signal below can report
                        // exactly what was cleared.
                        gridEntryAttachments.Add(entry);
                        entry.Destroy(destroyEvent);
                    }
                }
                
                // The copy is returned to the pool only after the loop has finished using it.
                ListPool<GridEntry>.Pool(entries);

                // Sends a signal down to specify the blocked section has been cleared
                GlobalContext.GetSignal<BlockedGridClearedSignal>().Dispatch( new BlockedGridClearVO(grid.Key, gridEntryAttachments));
                // Incremented only when a clear actually happened, which moves the grid toward the
                // token-clearing stage.
                gridModel.NoMatchClearCounter[grid.Key] = counter + 1;
            }
        }

        private bool IsClearableToken(IGridEntryAttachment gridEntryAttachment)
        {
            // False for any attachment that is not a TokenEntryAttachment.
            return gridEntryAttachment is TokenEntryAttachment tokenEntry && (bool)tokenEntry.Definition.CanBeClearedByBoard;
        }
        
        /// <summary>
        /// Determines if there are any possible moves at the current turn.
        /// </summary>
        /// <param name="grid">The Grid to evaluate.</param>
        /// <returns>True if blocked.</returns>
        private static bool IsBlocked(IGameGrid grid)
        {
            // A grid that is not full is never blocked, whatever its matches.
            return grid.IsFull && !(bool)GlobalContext.GetService<GridService>().HasMatchCount(grid, 1);
        }
    }
}
