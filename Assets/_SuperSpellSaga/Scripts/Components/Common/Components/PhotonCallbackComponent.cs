/*
 * Receives PUN connection, lobby, room and player callbacks and logs them through PhotonLog. Most
 * are forwarded as typed signals from GlobalContext, so other code can react without deriving from
 * PunBehaviour. Failure callbacks pass on a DisconnectCause or the Photon error code. Property
 * updates pass on the changed Hashtable. OnConnectedToMaster, OnConnectedToPhoton,
 * OnCustomAuthenticationFailed and OnMasterClientSwitched only log and dispatch nothing.
 */
using ExitGames.Client.Photon;

using GameUtilities.Communication.Registries.impl;

using Photon;

using Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer;

namespace Assets._SuperSpellSaga.Scripts.Components.Common.Components {
    public class PhotonCallbackComponent : PunBehaviour {
        public override void OnCustomAuthenticationFailed(string debugMessage) {
            PhotonLog.Log("Custom authentification failed: " + debugMessage);
        }

        public override void OnConnectedToMaster() {
            base.OnConnectedToMaster();
            PhotonLog.Log("Connected to master");
        }

        public override void OnConnectedToPhoton() {
            PhotonLog.Log("Connected to photon");
        }

        public override void OnConnectionFail(DisconnectCause cause) {
            PhotonLog.Log("Connection failed: " + cause);

            GlobalContext.GetSignal<ConnectionFailedSignal>().Dispatch(cause);
        }

        public override void OnFailedToConnectToPhoton(DisconnectCause cause) {
            PhotonLog.Log("Failed to connect to photon: " + cause);

            GlobalContext.GetSignal<ConnectToPhotonFailedSignal>().Dispatch(cause);
        }

        public override void OnDisconnectedFromPhoton() {
            PhotonLog.Log("Disconnected to photon");

            GlobalContext.GetSignal<DisconnectedFromPhotonSignal>().Dispatch();
        }

		public override void OnJoinedLobby() {
			// The lobby name is read from PhotonNetwork.lobby at callback time.
			PhotonLog.Log($"Joined lobby {PhotonNetwork.lobby.Name}");
			GlobalContext.GetSignal<JoinedLobbySignal>().Dispatch();
		}

		public override void OnLeftLobby() {
			PhotonLog.Log("Left lobby");
			GlobalContext.GetSignal<LeftLobbySignal>().Dispatch();
		}

		public override void OnCreatedRoom() {
			PhotonLog.Log("Created room");
			GlobalContext.GetSignal<RoomCreatedSignal>().Dispatch();
		}

		public override void OnPhotonCreateRoomFailed(object[] codeAndMsg) {
			PhotonLog.Log($"Creating room failed");
			// Element 0 of codeAndMsg holds the error code. The direct (short) cast unboxes it,
			// and would throw InvalidCastException if the boxed value were another type. The
			// message text is not forwarded.
			GlobalContext.GetSignal<RoomCreationFailedSignal>().Dispatch((short)codeAndMsg[0]);
		}

		public override void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
			// Unlike the create-room failure, this logs both the code and the message but
			// dispatches only the code.
			PhotonLog.Log($"Joining random room failed: {codeAndMsg[0]} -> {codeAndMsg[1]}");
			GlobalContext.GetSignal<RandomRoomJoinFailedSignal>().Dispatch((short)codeAndMsg[0]);
		}

		public override void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
			// This logs nothing itself and defers to the base implementation before dispatching
			// the code.
			base.OnPhotonJoinRoomFailed(codeAndMsg);
			GlobalContext.GetSignal<RoomJoinFailedSignal>().Dispatch((short)codeAndMsg[0]);
		}

		public override void OnJoinedRoom() {
			PhotonLog.Log($"Joined room: {PhotonNetwork.room.Name}");
			GlobalContext.GetSignal<JoinedRoomSignal>().Dispatch();
		}

		public override void OnLeftRoom() {
			PhotonLog.Log("Left room");
			GlobalContext.GetSignal<LeftRoomSignal>().Dispatch();
		}

		public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
			PhotonLog.Log($"Player connected: {newPlayer.NickName}");
			GlobalContext.GetSignal<PhotonPlayerConnectedSignal>().Dispatch(newPlayer);
		}

		public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
			PhotonLog.Log($"Player disconnected: {otherPlayer.NickName}");
			GlobalContext.GetSignal<PhotonPlayerDisconnectedSignal>().Dispatch(otherPlayer);
		}

		public override void OnReceivedRoomListUpdate() {
			PhotonLog.Log("Room list updated");
			GlobalContext.GetSignal<RoomListUpdatedSignal>().Dispatch();
		}

		public override void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
			PhotonLog.Log($"Master client switched to: {newMasterClient.NickName}");
		}

		/// <summary>
		/// Hashtable here is ExitGames.Client.Photon.Hashtable, brought in by the using directive,
		/// not System.Collections.Hashtable.
		/// </summary>
		public override void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged) {
			PhotonLog.Log("Custom room properties updated");
			GlobalContext.GetSignal<CustomRoomPropertiesUpdatedSignal>().Dispatch(propertiesThatChanged);
		}

		public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) {
			// PUN packs the player at index 0 and the changed properties at index 1. Both are cast
			// directly.
			PhotonPlayer player = (PhotonPlayer)playerAndUpdatedProps[0];
			PhotonLog.Log($"Custom player properties updated: {player.NickName}");
			GlobalContext.GetSignal<CustomPlayerPropertiesUpdatedSignal>().Dispatch(player, (Hashtable)playerAndUpdatedProps[1]);
		}
	}
}
