using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Commands;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.Communication.Signals.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Config
{
    /// <summary>
    /// Wires the match input: the input and action models, the input and action services, each
    /// input signal to its command, and the turn start work that schedules and runs the actions.
    /// </summary>
    public class MatchInputConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            // One instance of each model is shared by the commands below and its interface binding.
            var inputModel = new MatchPlayerInputModel();
            binder.BindModel<IMatchPlayerInputModel>(inputModel);

            var actionModel = new MatchActionModel();
            binder.BindModel<IMatchActionModel>(actionModel);

            binder.BindService(new MatchInputService(inputModel));
            binder.BindService(new MatchActionService());

            IRegistry<IBaseSignal> registry = GlobalContext.Signals;

            binder.SignalBinder.BindCommand(registry.Get<SetupMatchSignal>(), new SetupMatchInputSystemCommand(inputModel));
            binder.SignalBinder.BindCommand(registry.Get<SetSpellChainInputRulesSignal>(), new SetSpellChainInputRulesCommand(inputModel));
            binder.SignalBinder.BindCommand(registry.Get<OverrideSpellChainRuleSetSignal>(), new OverrideSpellChainRuleSetCommand(inputModel));
            binder.SignalBinder.BindCommand(registry.Get<SetInputAllowedSignal>(), new SetInputAllowedCommand(inputModel));
            binder.SignalBinder.BindCommand(registry.Get<PlayerGridInputStartedSignal>(), new PlayerGridInputStartedCommand(inputModel));
            binder.SignalBinder.BindCommand(registry.Get<PlayerGridInputFinishedSignal>(), new PlayerGridInputFinishedCommand(inputModel));
            // A grid change may break a chain that is being built.
            binder.SignalBinder.BindCommand(registry.Get<UpdateGridsSignal>(), new HandleSpellBuildGridChangeCommand(inputModel));

            // Local input is registered as pending; actions of bots and of the opponent arrive
            // already scheduled.
            binder.SignalBinder.BindCommand(registry.Get<RegisterPlayerActionSignal>(), new RegisterLocalPlayerActionCommand(actionModel));
            binder.SignalBinder.BindCommand(registry.Get<ScheduleActionSignal>(), new ScheduleActionCommand(actionModel));
            binder.SignalBinder.BindCommand(registry.Get<CancelActionSignal>(), new CancelActionCommand(actionModel));

            // A locked-in chain becomes a spell.
            binder.SignalBinder.BindCommand(registry.Get<SpellChainLockedInSignal>(), new BuildSpellFromSpellChainCommand());

            // On turn start, after the turn has advanced (and its handshake has gone out), the
            // pending actions join the scheduled ones and this turn's actions run.
            var turnPhases = GlobalContext.GetModel<ITurnPhaseModel>();
            turnPhases.RegisterCommand(ETurnPhases.TurnStart, new SchedulePendingActionsCommand(actionModel));
            turnPhases.RegisterCommand(ETurnPhases.TurnStart, new ExecutePlayerActionsCommand(actionModel, inputModel));
        }
    }
}
