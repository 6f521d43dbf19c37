/*
 * Sets the shared connection model to the Lobby state, then broadcasts that state through the
 * ConnectionStateUpdatedSignal fetched from GlobalContext.
 */
using Assets._SuperSpellSaga.Scripts.Components.Common.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Common.Commands
{
    public class JoinedLobbyCommand : ICommand
    {
        private readonly ConnectionModel model;

        public JoinedLobbyCommand(ConnectionModel model)
        {
            this.model = model;
        }

        public void Execute()
        {
            model.ConnectionState = EConnectionState.Lobby;
            // Dispatching after the assignment means listeners receive the value the model now
            // holds.
            GlobalContext.GetSignal<ConnectionStateUpdatedSignal>().Dispatch(model.ConnectionState);
        }
    }
}
