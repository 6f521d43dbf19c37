/*
 * Destroys every entry in the given player's grid, handing each the same destroy event, and then
 * empties the grid.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands
{
    public class ClearGridCommand : ICommand<SuperSpellPlayer, GridEntryDestroyEventVO>
    {
        private readonly GridModel model;

        public ClearGridCommand(GridModel model)
        {
            this.model = model;
        }

        public void Execute(SuperSpellPlayer player, GridEntryDestroyEventVO eventVo)
        {
            var grid = model.Grids[player];
            foreach (var entry in grid.GetEntries())
            {
                entry.Destroy(eventVo);
            }
            // Clearing happens only after the loop, so the grid is not changed while its entries
            // are still being walked.
            grid.Clear();
        }
    }
}
