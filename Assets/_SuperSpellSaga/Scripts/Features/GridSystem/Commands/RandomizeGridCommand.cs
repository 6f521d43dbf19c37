/*
 * Shuffles the contents of a chosen set of a player's cells using that player's match randomizer.
 * Each entry that moves is told its new coordinate through an effect move event stamped with the
 * current tick.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands
{
    public class RandomizeGridCommand : ICommand<SuperSpellPlayer, IEnumerable<GridCoordinates>>
    {
        private readonly GridModel model;

        public RandomizeGridCommand(GridModel model)
        {
            this.model = model;
        }

        public void Execute(SuperSpellPlayer player, IEnumerable<GridCoordinates> coordinatesToRandomize)
        {
            // Copying into a list enumerates the input once and allows the count check below.
            var validCoordinates = new List<GridCoordinates>(coordinatesToRandomize);
            var tick = GlobalContext.GetModel<IMatchStateModel>().CurrentTick;

            if (validCoordinates.Count > 0)
            {
                var grid = model.Grids[player];
                var randomizer = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(player).CreateRandomizer(validCoordinates);

                var coordinate = randomizer.GetRandomAndRemove();

                // Each pass swaps the current cell with the next random draw and moves on to that
                // cell, so contents rotate along the random order. Drawing A, B, C: swap A,B then
                // swap B,C leaves B's old entry at A, C's at B and A's at C. A single cell gives
                // no swaps.
                while (randomizer.ItemCount > 0)
                {
                    var otherCoordinate = randomizer.GetRandomAndRemove();

                    grid.SwapEntries(coordinate, otherCoordinate);

                    var gridEntry = grid.GetEntry(coordinate);
                    // Cells can be empty, so either side of a swap may be null and is skipped.
                    if (gridEntry != null)
                    {
                        gridEntry.UpdateCoordinate(new GridEntryMoveEventVO(EMoveSources.Effect, tick, otherCoordinate, coordinate));
                    }

                    gridEntry = grid.GetEntry(otherCoordinate);
                    
                    if (gridEntry != null)
                    {
                        gridEntry.UpdateCoordinate(new GridEntryMoveEventVO(EMoveSources.Effect, tick, coordinate, otherCoordinate));
                    }

                    coordinate = otherCoordinate;
                }
            }
        }
    }
}
