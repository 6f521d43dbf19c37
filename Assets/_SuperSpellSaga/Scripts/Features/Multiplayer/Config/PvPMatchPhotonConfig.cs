/*
 * Wires the turn handshake flow. It creates a single HandshakeModel, binds it as a model, and
 * hands it to the receive, validate and transmit commands. A handshake is therefore sent at match
 * start and on every turn update, and incoming ones land in the same model that validation reads.
 * MatchPhotonService is bound only for a configured online game mode.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Components;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Config
{
    public class PvPMatchPhotonConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            var rpcHandler = ComponentSingleton<MatchRpcHandler>.Get();
            // This one instance is shared by the model binding and all four commands. Handshakes
            // stored on receive are therefore the ones that validation and transmission see.
            var handshakeModel = new HandshakeModel();
            binder.BindModel<HandshakeModel>(handshakeModel);

            var mcm = GlobalContext.GetModel<IMatchConfigurationModel>();
            // A missing, unconfigured or non-online match configuration leaves the Photon service
            // unbound. The handshake commands below are bound in every case.
            if (mcm != null && mcm.IsConfigured && mcm.GameMode.ConnectionMode == MatchConfiguration.Helpers.EConnectionModes.Online)
                binder.BindService(new MatchPhotonService());

            var signalRegistry = GlobalContext.Signals;
            binder.SignalBinder.BindCommand(signalRegistry.Get<TurnHandshakeReceivedSignal>(), new TurnHandshakeReceivedCommand(handshakeModel));
            binder.SignalBinder.BindCommand(signalRegistry.Get<ValidateHandshakeSignal>(), new ValidateHandshakeCommand(handshakeModel));
            // Match start and turn updates each get their own TransmitTurnHandshakeCommand
            // instance, both using the same handler and model.
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<MatchStartedSignal>(), new TransmitTurnHandshakeCommand(rpcHandler, handshakeModel));
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<TurnUpdatedSignal>(), new TransmitTurnHandshakeCommand(rpcHandler, handshakeModel));
        }
    }
}
