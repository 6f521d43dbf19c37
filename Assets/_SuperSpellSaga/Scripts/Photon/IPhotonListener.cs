/*
 * The callback contract for Photon networking. It covers connecting and disconnecting, reaching
 * the master server, the results and failures of creating and joining rooms, players joining and
 * leaving, master client changes and the connection limit. It also receives custom events as an
 * event code, a payload and a sender id.
 */
namespace Assets._SuperSpellSaga.Scripts.Photon
{
    /// <summary>
    /// Receives the Photon callbacks and events that PhotonGameObject relays to its registered
    /// listeners.
    /// </summary>
    public interface IPhotonListener
    {
        void OnConnectedToPhoton();
        void OnLeftRoom();
        void OnMasterClientSwitched(PhotonPlayer newMasterClient);
        void OnPhotonCreateRoomFailed(object[] codeAndMsg);
        void OnPhotonJoinRoomFailed(object[] codeAndMsg);
        void OnCreatedRoom();
        void OnFailedToConnectToPhoton(DisconnectCause cause);
        void OnDisconnectedFromPhoton();
        void OnConnectionFail(DisconnectCause cause);
        void OnJoinedRoom();
        void OnPhotonPlayerConnected(PhotonPlayer newPlayer);
        void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer);
        void OnPhotonRandomJoinFailed(object[] codeAndMsg);
        void OnConnectedToMaster();
        void OnPhotonMaxCccuReached();
        void OnPhotonEvent(byte eventCode, object content, int senderId);
    }
}
