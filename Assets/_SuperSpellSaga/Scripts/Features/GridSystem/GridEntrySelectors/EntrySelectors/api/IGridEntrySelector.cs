/*
 * Picks grid entries starting from a source coordinate, writing them into a list the caller passes
 * in rather than returning a new one.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api
{
    public interface IGridEntrySelector
    {
        void SelectEntries(IGameGrid grid, GridCoordinates sourceCoordinate, List<IGridEntry> result);
    }
}
