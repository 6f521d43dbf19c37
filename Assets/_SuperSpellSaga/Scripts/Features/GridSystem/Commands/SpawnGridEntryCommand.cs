/*
 * Places one new entry on a player's grid, but only while the match is running. The target cell is
 * chosen in GenerateSpawnCoordinate, which tries up to three ways to pick a cell. If that cell is
 * occupied, the command either dispatches a destroy for the occupant or logs a failure, signals
 * the denial and stops. Otherwise a fresh entry gets an id, creation tick and source, is logged,
 * written into the grid and announced. Only after that are its own Spawn call and the grid update
 * signal run.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands
{
    public class SpawnGridEntryCommand : ICommand<GridEntrySpawnVO>
    {
        private readonly GridModel model;

        public SpawnGridEntryCommand(GridModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Tries three sources in turn. It uses the VO's own X,Y if they form valid coordinates. If
        /// not, it asks the spawn service, passing the owner's grid, the source and the same raw
        /// X,Y. If that result is also invalid, it takes a random cell from GridService, and this
        /// last result is not checked for validity.
        /// </summary>
        private GridCoordinates GenerateSpawnCoordinate(GridEntrySpawnVO spawn)
        {
            var coordinates = new GridCoordinates(spawn.CoordinateX, spawn.CoordinateY);
            if (coordinates.IsValid())
            {
                return coordinates;
            }

            var grid = model.Grids[spawn.Owner];
            coordinates = GlobalContext.GetService<GridSpawnService>().GetSpawnCoordinates((IGameGrid)grid, spawn.Source, spawn.CoordinateX, spawn.CoordinateY);
            if (coordinates.IsValid())
            {
                return coordinates;
            }
            
            return GlobalContext.GetService<GridService>().GetRandomCoordinates(grid);
        }
        
        public void Execute(GridEntrySpawnVO spawnVo)
        {
            // Spawns outside a running match are dropped silently, with no log and no denied
            // signal.
            if (!GlobalContext.GetModel<IMatchStateModel>().IsMatchRunning)
            {
                return;
            }

            var grid = model.Grids[spawnVo.Owner];
            var coordinates = GenerateSpawnCoordinate(spawnVo);
            var entry = grid.GetEntry(coordinates);
            if (entry != null)
            {
                if (spawnVo.EntryOverrideAllowed)
                {
                    // The occupant's destruction is credited to an Effect from the spawner and the
                    // new attachment's mana type. Execution then falls through and replaces the
                    // cell with the new entry.
                    GlobalContext.GetSignal<DestroyGridEntrySignal>().Dispatch(entry, new GridEntryDestroyEventVO(Helpers.EDestructionSources.Effect, spawnVo.Spawner, spawnVo.Attachment.ManaType));
                }
                else
                {
                    // The failure is logged against the grid's owner, and the denied signal
                    // carries the original VO. Returning here leaves the grid untouched.
                    GlobalContext.GetService<MatchLogger>().Log(new EntrySpawnFailedEvent(coordinates), grid.Owner);
                    GlobalContext.GetSignal<GridEntrySpawnDeniedSignal>().Dispatch(spawnVo);
                    return;
                }
            }

            var newEntry = new GridEntry(GlobalContext.GetService<GridEntryService>().GenerateEntryId(), grid, spawnVo.Attachment);
            newEntry.SetCreationTick(GlobalContext.GetModel<IMatchStateModel>().CurrentTick);
            newEntry.Source = spawnVo.Source;
            
            GlobalContext.GetService<MatchLogger>().Log(new EntrySpawnEvent(coordinates, spawnVo.Spawner, spawnVo.Source, spawnVo.SpawnSourceId, spawnVo.Attachment.Type), spawnVo.Owner);
            
            // The entry is written into the grid before the spawned signal and its own Spawn call,
            // so both run with the entry already in place. UpdateGridsSignal goes out last.
            grid.ReplaceEntry(coordinates, newEntry);
            GlobalContext.GetSignal<GridEntrySpawnedSignal>().Dispatch(spawnVo.Owner, newEntry);
            newEntry.Spawn(new GridEntrySpawnEventVO(spawnVo.Source, spawnVo.Spawner, coordinates));
            GlobalContext.GetSignal<UpdateGridsSignal>().Dispatch();
        }
    }
}
