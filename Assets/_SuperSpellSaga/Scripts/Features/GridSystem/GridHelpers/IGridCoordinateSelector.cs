/*
 * Contributes grid coordinates, chosen from a source coordinate, to a selection list the caller
 * owns.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridHelpers
{
    public interface IGridCoordinateSelector
    {
        void AddToSelection(IGameGrid grid, GridCoordinates sourceCoordinate, List<GridCoordinates> selection);
    }
}
