using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Components.Common.Components {
    public abstract class ARpcHandlerComponent : MonoBehaviour {
        private PhotonView photonView;
        protected abstract int PhotonViewId { get; }

        /// <summary>
        /// Awake reuses a scene PhotonView with the subclass's id, or adds one with that id to this
        /// object. Peers therefore address the same id.
        /// </summary>
        private void Awake() {
            photonView = PhotonView.Find(PhotonViewId);

            if (photonView == null) {
                photonView = gameObject.AddComponent<PhotonView>();
                photonView.viewID = PhotonViewId;
            }
        }

        /// <summary>
        /// Calls are dropped silently unless the client is connected, ready and in a room. The
        /// third RpcSecure argument, true, asks PUN to encrypt the call.
        /// </summary>
        protected void RPC(string methodName, PhotonTargets targets, params object[] parameters) {
            if (PhotonNetwork.connectedAndReady && PhotonNetwork.inRoom) {
                photonView.RpcSecure(methodName, targets, true, parameters);
            }
        }
    }
}
