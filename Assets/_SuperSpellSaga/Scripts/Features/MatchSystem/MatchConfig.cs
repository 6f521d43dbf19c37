/*
 * Wires up the match system at configuration time. It registers services and models with the
 * binder, then binds commands to signals. Each model is created once, and the same instance is
 * passed to every command and service built here. As a result, MatchStateModel is shared by the
 * setup, phase, turn-start, start, timeout and turn and tick services. SetupMatchSignal and
 * StartMatchSignal each have two commands bound. A scene-loading signal is forwarded into
 * MatchQuitSignal.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Models.impl;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Serivces.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Commands;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using ObscuredBool = CodeStage.AntiCheat.ObscuredTypes.ObscuredBool;
using Assets._SuperSpellSaga.Scripts.Features.SuddenDeathMode.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Chat;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem
{
    public class MatchConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            // Most signals below are looked up by type through this registry.
            IRegistry<UnityUtilities.Communication.Signals.api.IBaseSignal> signalRegistry =
                GlobalContext.Signals;

            binder.BindService<MatchHashService>(new MatchHashService());
            binder.BindService<MatchLogger>(new MatchLogger());

            // The models are built before the commands and services because their constructors
            // take these instances.
            var playerModel = new PlayerModel();
            binder.BindModel<IPlayerModel>(playerModel);

            // Receives the same PlayerModel instance that is bound as IPlayerModel and later given
            // to SetupMatchCommand.
            PlayerService playerService = new PlayerService(playerModel);
            binder.BindService<PlayerService>(playerService);

            var matchStateModel = new MatchStateModel();
            binder.BindModel<IMatchStateModel>(matchStateModel);

            var matchRandomizeModel = new MatchRandomizeModel();
            binder.BindModel<IMatchRandomizeModel>(matchRandomizeModel);

            var turnPhaseModel = new TurnPhaseModel();
            binder.BindModel<ITurnPhaseModel>(turnPhaseModel);

            var matchPauseModel = new MatchPauseModel();
            binder.BindModel<IMatchPauseModel>(matchPauseModel);

            // Two commands react to SetupMatchSignal: this one for players and match state, and
            // the next one for the randomize model.
            binder.SignalBinder.BindCommand(signalRegistry.Get<SetupMatchSignal>(), new SetupMatchCommand(playerModel, matchStateModel));
            binder.SignalBinder.BindCommand(signalRegistry.Get<SetupMatchSignal>(), new SetupMatchRandomizersCommand(matchRandomizeModel));
            binder.SignalBinder.BindCommand(signalRegistry.Get<SetMatchPhaseSignal>(), new SetMatchPhaseCommand(matchStateModel));
            // The turn-start command is registered on the turn phase model, not on a signal.
            // ExecuteTurnPhaseCommand receives that same model further down.
            turnPhaseModel.RegisterCommand(ETurnPhases.TurnStart, new StartTurnCommand(matchStateModel));

            // StartMatchSignal also triggers SetFightStatusCommand, which is bound later in this
            // method.
            binder.SignalBinder.BindCommand(signalRegistry.Get<StartMatchSignal>(), new StartMatchCommand(matchStateModel));
            binder.SignalBinder.BindCommand(signalRegistry.Get<RestartMatchSignal>(), new RestartMatchCommand());
            binder.SignalBinder.BindCommand(signalRegistry.Get<StartFollowUpMatchSignal>(), new StartFollowUpMatchCommand());
            binder.SignalBinder.BindCommand(signalRegistry.Get<RequestMatchPauseSignal>(), new RequestMatchPauseCommand(matchPauseModel));
            binder.SignalBinder.BindCommand(signalRegistry.Get<ExecuteTurnPhaseSignal>(), new ExecuteTurnPhaseCommand(turnPhaseModel));

            // Both services work on the shared match state model.
            binder.BindService<MatchTurnService>(new MatchTurnService(matchStateModel));
            binder.BindService<MatchTickService>(new MatchTickService( matchStateModel));

            // These commands take no constructor arguments, so none of the models created here are
            // passed to them.
            binder.SignalBinder.BindCommand(signalRegistry.Get<MatchStartedSignal>(),
                new ScheduleMatchEndRulesCommand());

            binder.SignalBinder.BindCommand(signalRegistry.Get<StartSuddenDeathModeSignal>(),
                new StartSuddenDeathModeCommand());

            binder.SignalBinder.BindCommand(signalRegistry.Get<StartMatchSignal>(),
                new SetFightStatusCommand());
            
            binder.SignalBinder.BindCommand(signalRegistry.Get<SetMatchTimeOutEnabledSignal>(),
                new SetMatchTimeOutEnabledCommand(matchStateModel));

			// The MatchQuitSignal instance is resolved once, at bind time. Each later
			// BeforeLoadingSceneSignal then calls Dispatch on that instance.
			binder.SignalBinder.Bind(signalRegistry.Get<Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals.BeforeLoadingSceneSignal>(), GlobalContext.GetSignal<MatchQuitSignal>().Dispatch);
		}
    }
}
