/*
 * Adds every entry of the grid to result in random order, using the match randomizer that belongs
 * to the grid's owner. The source coordinate is ignored.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using GameUtilities.Common.impl;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors
{
    public class RandomGridEntrySelector : IGridEntrySelector
    {
        public void SelectEntries(IGameGrid grid, GridCoordinates sourceCoordinate, List<IGridEntry> result)
        {
            // The randomizer is looked up through the global context for grid.Owner, then filled
            // with the grid's current entries.
            var randomizer = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(grid.Owner).CreateRandomizer<GridEntry>(grid.GetEntries());

            // Draws until the randomizer is empty, so each entry is added exactly once. Wrapped in
            // the maximal-amount decorator, this gives N random entries.
            while( randomizer.ItemCount > 0 )
            {
                result.Add((IGridEntry) randomizer.GetRandomAndRemove());
            }
        }
    }
}
