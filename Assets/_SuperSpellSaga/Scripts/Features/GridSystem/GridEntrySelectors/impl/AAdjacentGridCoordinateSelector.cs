/*
 * Base for selectors that walk in a straight line from a source cell. Subclasses supply only
 * CreateCoordinate, which maps a step index to a cell. AddToSelection asks for steps 1 to Amount
 * and keeps only those the grid accepts as valid.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridHelpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl
{
    public abstract class AAdjacentGridCoordinateSelector : IGridCoordinateSelector
    {
		public ObscuredInt Amount { get; set; }

		protected AAdjacentGridCoordinateSelector()
        {
            // The default of 1 selects just the neighbouring cell.
            Amount = 1;
        }

        public void AddToSelection(IGameGrid grid, GridCoordinates sourceCoordinate, List<GridCoordinates> selection)
        {
            // Example: leftwards from (1,2) with Amount 3 yields (0,2), then (-1,2) and (-2,2),
            // which are dropped as invalid. An Amount of 0 or less adds nothing, and the source
            // cell itself is never added.
            for (int i = 1; i <= Amount; i++)
            {
                var coordinate = CreateCoordinate(sourceCoordinate, i);

                if (grid.IsValidCoordinate(coordinate))
                {
                    selection.Add(coordinate);
                }
            }
        }

        protected abstract GridCoordinates CreateCoordinate(GridCoordinates sourceCoordinate, int index);
    }
}
