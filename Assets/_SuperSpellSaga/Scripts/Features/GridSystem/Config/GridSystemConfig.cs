/*
 * Wires the grid feature into the global context. It creates one GridModel and one GridWaveModel
 * and binds them as models. The same instances are passed to the services and commands that take
 * them, so all of them share the same state. It then binds a command to each grid signal, adds a
 * parameterless clear when a match finishes, and registers gravity followed by blocked-grid
 * clearing in the PostTurnStart phase.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.Communication.Signals.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Config
{
    public class GridSystemConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            // These two instances are the only grid and wave models created here; every
            // model-taking service and command below receives them.
            var gridModel = new GridModel();
            var waveModel = new GridWaveModel();

            binder.BindModel<IGridModel>(gridModel);
            binder.BindModel<IGridWaveModel>(waveModel);

            // GridService gets the same model the commands use, so its match checks, such as those
            // in ClearBlockedGridCommand, see the same grids.
            binder.BindService(new GridService(gridModel));
            binder.BindService(new GridSpawnService());
            binder.BindService(new GridEntryService());
            binder.BindService(new WaveService(waveModel));

            // Signals are looked up from the global registry, so this registry must already hold
            // every signal type requested below.
            IRegistry<IBaseSignal> registry = GlobalContext.Signals;
            
            binder.SignalBinder.BindCommand(
                registry.Get<ClearGridSignal>(),
                new ClearGridCommand(gridModel));
            binder.SignalBinder.BindCommand(
                registry.Get<ClearAllGridsSignal>(),
                new ClearAllGridsCommand());
            binder.SignalBinder.BindCommand(
                registry.Get<DestroyGridEntrySignal>(),
                new DestroyGridEntryCommand(gridModel));
            binder.SignalBinder.BindCommand(
                registry.Get<SetCardsPerWaveSignal>(),
                new SetCardsPerWaveCommand(waveModel));
            binder.SignalBinder.BindCommand(
                registry.Get<SetupGridSignal>(),
                new SetupGridCommand(gridModel, waveModel));
            binder.SignalBinder.BindCommand(
                registry.Get<SpawnNextWaveSignal>(),
                new SpawnNextWaveCommand());
            binder.SignalBinder.BindCommand(
                registry.Get<SpawnNextWaveForPlayerSignal>(),
                new SpawnNextWaveForPlayerCommand(waveModel));
            binder.SignalBinder.BindCommand(
                registry.Get<SpawnGridEntrySignal>(),
                new SpawnGridEntryCommand(gridModel));
            binder.SignalBinder.BindCommand(
                registry.Get<RandomizeGridSignal>(), 
                new RandomizeGridCommand(gridModel));
            binder.SignalBinder.BindCommand(
                registry.Get<UpdateGridsSignal>(), 
                new UpdateGridCandidatesCommand());
            binder.SignalBinder.BindCommand(
                registry.Get<SetWaveAutoSpawningSignal>(), 
                new SetWaveAutoSpawningCommand(waveModel));
            // A separate ClearAllGridsCommand instance from the one bound to ClearAllGridsSignal;
            // it holds no state, so the two behave the same.
            binder.SignalBinder.BindParameterlessCommand(
                registry.Get<MatchFinishedSignal>(), 
                new ClearAllGridsCommand());
            
            var turnPhases = GlobalContext.GetModel<ITurnPhaseModel>();
            // Gravity and blocked-grid clearing share gridModel and the same phase; gravity is
            // registered first.
            turnPhases.RegisterCommand(ETurnPhases.PostTurnStart, new ApplyGridGravityCommand(gridModel));
            turnPhases.RegisterCommand(ETurnPhases.PostTurnStart, new ClearBlockedGridCommand(gridModel));
            
            // Bound by its concrete type, unlike the interface-bound grid and wave models above.
            binder.BindModel(new GridSlotModel());
        }
    }
}
