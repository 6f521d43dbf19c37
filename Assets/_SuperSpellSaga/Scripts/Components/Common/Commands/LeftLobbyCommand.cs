/*
 * Works out the connection state from PhotonNetwork after leaving a lobby, stores it in the shared
 * model, then broadcasts the model's state through ConnectionStateUpdatedSignal.
 */
using Assets._SuperSpellSaga.Scripts.Components.Common.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Common.Commands
{
    public class LeftLobbyCommand : ICommand
    {
        private readonly ConnectionModel model;

        public LeftLobbyCommand(ConnectionModel model)
        {
            this.model = model;
        }

        public void Execute()
        {
            // The disconnected check runs first, so NotConnected is chosen whatever the lobby flag
            // says.
            if (!PhotonNetwork.connected)
            {
                model.ConnectionState = EConnectionState.NotConnected;
            }
            else if (PhotonNetwork.insideLobby)
            {
                model.ConnectionState = EConnectionState.Lobby;
            }
            // When connected but outside a lobby, neither branch runs, so the model keeps its
            // earlier state and that state is still dispatched.
            GlobalContext.GetSignal<ConnectionStateUpdatedSignal>().Dispatch(model.ConnectionState);
        }
    }
}
