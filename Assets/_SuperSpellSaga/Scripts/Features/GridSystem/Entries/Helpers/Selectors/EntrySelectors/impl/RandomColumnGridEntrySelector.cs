/*
 * Selects every entry in one randomly chosen column. The column index comes from the grid owner's
 * randomizer in the match randomize model via Range(0, grid.Width), so each owner draws from their
 * own generator. The source coordinate is ignored.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl
{
    public class RandomColumnGridEntrySelector : IGridEntrySelector
    {
        public void SelectEntries(IGameGrid grid, GridCoordinates sourceCoordinate, List<IGridEntry> result)
        {
            ObscuredInt x = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(grid.Owner).Range(0, grid.Width);
            foreach (IGridEntry entry in grid.GetEntries())
            {
                // If no entry sits in the chosen column, nothing is added to result.
                if (entry.Coordinates.X != (int)x) continue;
                result.Add(entry);
            }
        }
    }
}
