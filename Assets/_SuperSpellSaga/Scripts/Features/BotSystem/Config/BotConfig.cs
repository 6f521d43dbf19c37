/*
 * Wires the bot system into the game. One MatchBotModel is created and bound as IMatchBotModel, a
 * BotLogicService is bound, and signals are mapped to commands that all share that model. Attach,
 * detach and pause signals drive per-player changes. Match start and finish start and stop all
 * bots, and each TurnStart phase refreshes the bots' reported turn.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Commands;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Config
{
    public class BotConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            // This single instance goes to every command, so they all see the same ActiveBots list
            // and the same started flag.
            var botModel = new MatchBotModel();
            binder.BindModel<IMatchBotModel>(botModel);
            
            var botService = new BotLogicService();
            binder.BindService<BotLogicService>(botService);
            
            var signalBinder = binder.SignalBinder;

            IRegistry<UnityUtilities.Communication.Signals.api.IBaseSignal> signals = GlobalContext.Signals;

            signalBinder.BindCommand(signals.Get<AttachBotToPlayerSignal>(), new AttachBotToPlayerCommand(botModel));
            signalBinder.BindCommand(signals.Get<DetachBotFromPlayerSignal>(), new DetachBotFromPlayerCommand(botModel));
            signalBinder.BindCommand(signals.Get<PauseBotsSignal>(), new PauseBotsCommand(botModel));
            signalBinder.BindCommand(GlobalContext.GetSignal<MatchStartedSignal>(), new StartBotsCommand(botModel));

            ITurnPhaseModel turnPhaseModel = GlobalContext.GetModel<ITurnPhaseModel>();
            // Bot turns are synced through the turn-phase model rather than a signal, so they run
            // whenever the TurnStart phase fires.
            turnPhaseModel.RegisterCommand(ETurnPhases.TurnStart, new UpdateBotTurnsCommand(botModel));

            // MatchFinishedSignal carries a MatchResultVO, but StopBotsCommand takes no arguments,
            // so it is bound through the parameterless variant.
            signalBinder.BindParameterlessCommand<MatchResultVO>(GlobalContext.GetSignal<MatchFinishedSignal>(), new StopBotsCommand(botModel));
        }
    }
}
