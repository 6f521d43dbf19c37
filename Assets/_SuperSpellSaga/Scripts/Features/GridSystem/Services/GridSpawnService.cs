using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services
{
    /// <summary>
    /// Picks the cell a new entry lands on: on top of the entries of a column, like a card dropped
    /// into it. The column is the forced one when it is on the grid, else a random column with
    /// room; the row is the forced one when it is on the grid, else the lowest empty row of the
    /// column's top run. Gives Undefined when the column has no room.
    /// </summary>
    public class GridSpawnService : IService
    {
        public GridCoordinates GetSpawnCoordinates(IGameGrid grid, ESpawnSources source, int forceX = -1, int forceY = -1)
        {
            GridService gridService = GlobalContext.GetService<GridService>();

            int column = forceX >= 0 && forceX < grid.Width ? forceX : gridService.GetRandomFillableColumn(grid);
            int row = forceY >= 0 && forceY < grid.Height ? forceY : (int) gridService.GetEmptyRowInColumn(grid, column);

            if (row < 0)
            {
                return GridCoordinates.Undefined;
            }

            return new GridCoordinates(column, row);
        }
    }
}
