/*
 * Removes one entry from its owner's grid, but only if that exact object still sits at its
 * coordinates; otherwise it just logs a failed destroy. On success it logs, destroys the entry,
 * removes it from the grid and finally dispatches a destroyed signal.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands
{
    public class DestroyGridEntryCommand : ICommand<IGridEntry, GridEntryDestroyEventVO>
    {
        private readonly GridModel model;

        public DestroyGridEntryCommand(GridModel model)
        {
            this.model = model;
        }

        public void Execute(IGridEntry entry, GridEntryDestroyEventVO eventVo)
        {
            var grid = model.Grids[entry.Grid.Owner];
            var existingEntry = grid.GetEntry(entry.Coordinates);
            // Casting both sides to object forces a reference comparison, so a different entry now
            // occupying the same cell does not match and a stale entry fails here.
            if ((object)existingEntry == (object)entry)
            {
                GlobalContext.GetService<MatchLogger>().Log(new EntryDestroyEvent(existingEntry.Coordinates, eventVo.Source), grid.Owner);
                existingEntry.Destroy(eventVo);
                grid.RemoveEntry(existingEntry.Coordinates);
                // The signal goes out last, once the entry is already gone from the grid.
                GlobalContext.GetSignal<GridEntryDestroyedSignal>().Dispatch(entry);
            }
            else
            {
                GlobalContext.GetService<MatchLogger>().Log(new EntryDestroyFailedEvent(entry.Coordinates), grid.Owner);
            }
        }
    }
}
