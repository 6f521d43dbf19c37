/*
 * Settles every player's grid by letting entries fall into empty cells below them. For each grid
 * it makes repeated passes, and in each pass it moves any entry that has an empty cell directly
 * underneath down one row. It stops once a pass moves nothing. Entries in that player's current
 * spell chain are never moved. Each move is logged against the grid's owner, swapped in the grid,
 * and recorded on the entry as a gravity move stamped with the current match tick.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine.Profiling;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands
{
    public class ApplyGridGravityCommand : ICommand
    {
        private readonly GridModel model;
        /// <summary>
        /// Profiler sampler created once per command instance; nothing in Execute uses it.
        /// </summary>
        private CustomSampler sampler;
        
        public ApplyGridGravityCommand(GridModel model)
        {
            this.model = model;
            sampler = CustomSampler.Create("Apply Gravity"); 
        }

        public void Execute()
        {
            IMatchPlayerInputModel inputModel = GlobalContext.GetModel<IMatchPlayerInputModel>();
            ObscuredInt tick = GlobalContext.GetModel<IMatchStateModel>().CurrentTick;

            foreach (var kvp in model.Grids)
            {
                bool swapped = false;
                // A pass moves each entry it checks at most one row, so an entry at Y=3 over empty
                // cells at Y=2, 1 and 0 needs several passes to reach Y=0; the loop repeats until
                // a pass makes no swap.
                do
                {
                    // The chain is read again on every pass, so the check always uses the player's
                    // current input state.
                    ISpellChain currentChain = inputModel.GetPlayerInputState(kvp.Key).CurrentSpellChain;
                    var grid = kvp.Value;
                    swapped = false;
                    foreach (var entry in grid.GetEntries())
                    {
                        if (!currentChain.ContainsEntry(entry))
                        {
                            var targetCoordinates = new Tutorial.GridCoordinates(entry.Coordinates.X, entry.Coordinates.Y - 1);
                            // Y > 0 makes row 0 the floor, and a null entry at Y-1 means the cell
                            // below is empty.
                            if (entry.Coordinates.Y > 0 && grid.GetEntry(targetCoordinates) == null)
                            {
                                // The coordinate is captured before the swap so the move event can
                                // carry both the start and end cells.
                                var originalCoordinate = entry.Coordinates;
                                GlobalContext.GetService<MatchLogger>()
                                    .Log(new GravityLogEvent(entry.Coordinates, targetCoordinates), grid.Owner);
                                grid.SwapEntries(entry.Coordinates, targetCoordinates);
                                entry.UpdateCoordinate(new GridEntryMoveEventVO(EMoveSources.Gravity, tick,
                                    originalCoordinate, targetCoordinates));
                                swapped = true;
                            }
                        }
                    }
                } while (swapped);
            }
        }
    }
}
