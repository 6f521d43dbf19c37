/*
 * The connection flags are read live from PhotonNetwork on every access. Only ConnectionState is
 * stored, and it is set from outside.
 */
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Components.Common.Models {
    public class ConnectionModel : IConnectionModel, IModel {
        public bool IsConnecting=> PhotonNetwork.connecting;
        public bool IsConnected=> PhotonNetwork.connectedAndReady;
        public bool InLobby => PhotonNetwork.insideLobby;
        public bool InRoom => PhotonNetwork.inRoom;
        public Features.Multiplayer.EConnectionState ConnectionState { get; set; }
    }
}
