/*
 * Unity component that receives Photon callbacks and fans them out to registered IPhotonListener
 * objects. Event payloads are encrypted in RaiseEvent and decrypted in OnPhotonEvent before
 * listeners see them. Listeners may add or remove listeners from inside a callback: while a
 * dispatch loop runs, `isUpdating` routes those changes into `toAdd` and `toRemove`.
 * UpdateListenerList applies the queued changes after the loop, because changing `listeners`
 * during foreach would throw. Callbacks that are not forwarded to listeners are only logged.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.Extensions;
using Photon;
using Galbezo.Network.Encrypter;
using Galbezo.Scripts.Logger;
using UnityEngine;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;


namespace Assets._SuperSpellSaga.Scripts.Photon
{
    public class PhotonGameObject : PunBehaviour
    {
        static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(PhotonGameObject));
        /// <summary>
        /// One encrypter serves both directions, so incoming content must have been encrypted with
        /// matching settings for DecryptToObject to return the sent object.
        /// </summary>
        private IEncrypter encrypter = new DefaultEncrypter("REPLACE_WITH_KEY", 16);

        /// <summary>
        /// Listeners that receive forwarded callbacks, in registration order. Duplicates are
        /// allowed and receive each callback twice.
        /// </summary>
        private List<IPhotonListener> listeners = new List<IPhotonListener>();
        /// <summary>
        /// Removals requested during a dispatch, applied by UpdateListenerList.
        /// </summary>
        private List<IPhotonListener> toRemove = new List<IPhotonListener>();
        /// <summary>
        /// Additions requested during a dispatch, applied by UpdateListenerList.
        /// </summary>
        private List<IPhotonListener> toAdd = new List<IPhotonListener>();

        private PhotonView photonView;
        /// <summary>
        /// The PhotonView is resolved through RequireComponent on first access and cached after
        /// that.
        /// </summary>
        public PhotonView PhotonView
        {
            get
            {
                if (photonView == null) {
                    photonView = this.RequireComponent<PhotonView>();
                }
                return photonView;
            }
        }

        /// <summary>
        /// True only while a dispatch loop is iterating `listeners`.
        /// </summary>
        private bool isUpdating;

        /// <summary>
        /// A listener added inside a callback does not receive the callback in progress, only later
        /// ones.
        /// </summary>
        public void AddListener(IPhotonListener photonListener)
        {
            if (isUpdating) {
                toAdd.Add(photonListener);
                return;
            }
            listeners.Add(photonListener);
        }

        /// <summary>
        /// A listener removed inside a callback can still receive the current callback if it comes
        /// later in the list. The removal takes effect after the loop.
        /// </summary>
        public void RemoveListener(IPhotonListener photonListener)
        {
            if (isUpdating) {
                toRemove.Add(photonListener);
                return;
            }
            listeners.Remove(photonListener);
        }

        /// <summary>
        /// Null content is sent as null without encryption. Any other object goes out as the
        /// encrypted byte array.
        /// </summary>
        public void RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions raiseEventOptions)
        {
            byte[] content = null;
            if (eventContent != null) {
                content = encrypter.Encrypt(eventContent);
            }
            PhotonNetwork.RaiseEvent(eventCode, content, sendReliable, raiseEventOptions);
        }

        /// <summary>
        /// Additions are applied before removals. A listener both queued for adding and for
        /// removing in one dispatch, and not registered before, ends up absent.
        /// </summary>
        private void UpdateListenerList()
        {
            foreach (var photonListener in toAdd) {
                listeners.Add(photonListener);
            }
            foreach (var photonListener in toRemove) {
                listeners.Remove(photonListener);
            }

            toAdd.Clear();
            toRemove.Clear();
        }

        /// <summary>
        /// Photon's OnEventCall is a static event. It is subscribed here and unsubscribed in
        /// OnDestroy so a destroyed component is not called.
        /// </summary>
        private void Awake()
        {
            PhotonNetwork.OnEventCall += this.OnPhotonEvent;
        }

        protected void OnDestroy()
        {
            PhotonNetwork.OnEventCall -= this.OnPhotonEvent;
        }

        /// <summary>
        /// Each forwarding callback follows the same pattern: log, set `isUpdating`, call the same
        /// method on every listener, clear the flag, then apply queued listener changes.
        /// </summary>
        public override void OnConnectedToPhoton()
        {
            LOGGER.LogInfo("OnConnectedToPhoton");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnConnectedToPhoton();
            }

            isUpdating = false;
            UpdateListenerList();
        }

        public override void OnLeftRoom()
        {
            LOGGER.LogInfo("OnLeftRoom");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnLeftRoom();
            }

            isUpdating = false;
            UpdateListenerList();
        }

        /// <summary>
        /// The new master client is passed unchanged to every listener.
        /// </summary>
        public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
            LOGGER.LogInfo("OnMasterClientSwitched");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnMasterClientSwitched(newMasterClient);
            }
            isUpdating = false;
            UpdateListenerList();
        }

        public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            LOGGER.LogInfo("OnPhotonCreateRoomFailed");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnPhotonCreateRoomFailed(codeAndMsg);
            }
            isUpdating = false;
            UpdateListenerList();
        }

        public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
            LOGGER.LogInfo("OnPhotonJoinRoomFailed");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnPhotonJoinRoomFailed(codeAndMsg);
            }
            isUpdating = false;
            UpdateListenerList();
        }

        public override void OnCreatedRoom()
        {
            LOGGER.LogInfo("OnCreatedRoom");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnCreatedRoom();
            }
            isUpdating = false;
            UpdateListenerList();
        }

        /// <summary>
        /// The DisconnectCause is forwarded as is, and so is the one passed to OnConnectionFail
        /// below.
        /// </summary>
        public override void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            LOGGER.LogInfo("OnFailedToConnectToPhoton");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnFailedToConnectToPhoton(cause);
            }
            isUpdating = false;
            UpdateListenerList();
        }

        public override void OnDisconnectedFromPhoton()
        {
            LOGGER.LogInfo("OnDisconnectedFromPhoton");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnDisconnectedFromPhoton();
            }
            isUpdating = false;
            UpdateListenerList();
        }

        public override void OnConnectionFail(DisconnectCause cause)
        {
            LOGGER.LogInfo("OnConnectionFail");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnConnectionFail(cause);
            }

            isUpdating = false;
            UpdateListenerList();
        }

        public override void OnJoinedRoom()
        {
            LOGGER.LogInfo("OnJoinedRoom");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnJoinedRoom();
            }

            isUpdating = false;
            UpdateListenerList();
        }

        public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            LOGGER.LogInfo("OnPhotonPlayerConnected");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnPhotonPlayerConnected(newPlayer);
            }

            isUpdating = false;
            UpdateListenerList();
        }

        public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
            LOGGER.LogInfo("OnPhotonPlayerDisconnected");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnPhotonPlayerDisconnected(otherPlayer);
            }

            isUpdating = false;
            UpdateListenerList();
        }

        /// <summary>
        /// `codeAndMsg` is passed through unchanged, as in the create and join failure callbacks.
        /// </summary>
        public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            LOGGER.LogInfo("OnPhotonRandomJoinFailed");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnPhotonRandomJoinFailed(codeAndMsg);
            }

            isUpdating = false;
            UpdateListenerList();
        }

        public override void OnConnectedToMaster()
        {
            LOGGER.LogInfo("OnConnectedToMaster");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnConnectedToMaster();
            }

            isUpdating = false;
            UpdateListenerList();
        }

        public override void OnPhotonMaxCccuReached()
        {
            LOGGER.LogInfo("OnPhotonMaxCccuReached");
            isUpdating = true;
            foreach (var photonListener in listeners) {
                photonListener.OnPhotonMaxCccuReached();
            }

            isUpdating = false;
            UpdateListenerList();
        }

        /**
         * PhotonEvents are always decrypted into objects
         */
        private void OnPhotonEvent(byte eventCode, object content, int senderId)
        {
            // Decryption happens once, before the loop, so every listener receives the decoded
            // object rather than raw bytes.
            LOGGER.LogInfo("OnPhotonEvent: {0}", eventCode);

            isUpdating = true;

            if (content != null) {
                // `as byte[]` gives null if the payload is not a byte array, and that null is then
                // handed to DecryptToObject.
                content = encrypter.DecryptToObject(content as byte[]);
            }

            foreach (var photonListener in listeners) {
                photonListener.OnPhotonEvent(eventCode, content, senderId);
            }

            isUpdating = false;
            UpdateListenerList();

            // Handled after listeners have run and the listener list has been updated. For event
            // 21 the decrypted content is dispatched on SetMatchIdSignal; `as string` yields null
            // if the content is not a string.
            if (eventCode == 21) {
                var signal = GlobalContext.GetSignal<SetMatchIdSignal>();
                signal.Dispatch(content as string);
            }
        }

        /// <summary>
        /// This override and every one below it only log, some after calling the base
        /// implementation. Listeners are not notified of any of these callbacks.
        /// </summary>
        public override void OnJoinedLobby()
        {
            LOGGER.LogInfo("OnJoinedLobby");
            return;
        }

        public override void OnLeftLobby()
        {
            LOGGER.LogInfo("OnLeftLobby");
            return;
        }

        public override void OnPhotonInstantiate(PhotonMessageInfo info)
        {
            base.OnPhotonInstantiate(info);
            LOGGER.LogInfo("OnPhotonInstantiate");
            return;
        }

        public override void OnReceivedRoomListUpdate()
        {
            base.OnReceivedRoomListUpdate();
            LOGGER.LogInfo("OnReceivedRoomListUpdate");
            return;
        }

        public override void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
        {
            base.OnPhotonCustomRoomPropertiesChanged(propertiesThatChanged);
            LOGGER.LogInfo("OnPhotonCustomRoomPropertiesChanged");
            return;
        }

        public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
        {
            base.OnPhotonPlayerPropertiesChanged(playerAndUpdatedProps);
            LOGGER.LogInfo("OnPhotonPlayerPropertiesChanged");
            return;
        }

        public override void OnUpdatedFriendList()
        {
            base.OnUpdatedFriendList();
            LOGGER.LogInfo("OnUpdatedFriendList");
            return;
        }

        public override void OnCustomAuthenticationFailed(string debugMessage)
        {
            base.OnCustomAuthenticationFailed(debugMessage);
            LOGGER.LogInfo("OnCustomAuthenticationFailed");
            return;
        }

        public override void OnCustomAuthenticationResponse(Dictionary<string, object> data)
        {
            base.OnCustomAuthenticationResponse(data);
            LOGGER.LogInfo("OnCustomAuthenticationResponse");
            return;
        }

        public override void OnWebRpcResponse(OperationResponse response)
        {
            base.OnWebRpcResponse(response);
            LOGGER.LogInfo("OnWebRpcResponse");
            return;
        }

        public override void OnOwnershipRequest(object[] viewAndPlayer)
        {
            base.OnOwnershipRequest(viewAndPlayer);
            LOGGER.LogInfo("OnOwnershipRequest");
            return;
        }

        public override void OnLobbyStatisticsUpdate()
        {
            base.OnLobbyStatisticsUpdate();
            LOGGER.LogInfo("OnLobbyStatisticsUpdate");
            return;
        }

        public override void OnOwnershipTransfered(object[] viewAndPlayers)
        {
            base.OnOwnershipTransfered(viewAndPlayers);
            LOGGER.LogInfo("OnOwnershipTransfered");
            return;
        }

        public override void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer)
        {
            base.OnPhotonPlayerActivityChanged(otherPlayer);
            LOGGER.LogInfo("OnPhotonPlayerActivityChanged");
            return;
        }
    }
}
