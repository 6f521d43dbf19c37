/*
 * Starts a Photon connection that joins a lobby automatically. It does nothing if the connection
 * model already reports the client in a lobby or still connecting, so a repeated Execute starts no
 * second attempt.
 */
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

using Assets._SuperSpellSaga.Scripts.Components.Common.Models;

using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Components.Common.Commands {
    public class ConnectToLobbyCommand : ICommand {
        public void Execute() {
            IConnectionModel connectionModel = GlobalContext.GetModel<IConnectionModel>();
            
            if (!connectionModel.InLobby && !connectionModel.IsConnecting) {
                // This is set before connecting so that PUN enters the default lobby once the
                // master server is reached.
                PhotonNetwork.autoJoinLobby = true;
                PhotonNetwork.ConnectUsingSettings(Constants.GameVersion.PhotonVersion);
            }
	    }
    }
}
