/*
 * Ties an object to one Photon event code: the constructor subscribes to PhotonNetwork.OnEventCall
 * and forwards only matching events to Receive. Until Dispose unsubscribes, the static event keeps
 * the instance alive and receiving.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Entities
{
    public abstract class APhotonEvent : IDisposable
    {
        public readonly byte EventKey;

        protected APhotonEvent(byte eventKey)
        {
            EventKey = eventKey;

            PhotonNetwork.OnEventCall += OnEventCalled;
        }

        public void Dispose()
        {
            PhotonNetwork.OnEventCall -= OnEventCalled;
        }

        private void OnEventCalled(byte eventcode, object content, int senderid)
        {
            if (eventcode == EventKey)
            {
                Receive(content, senderid);
            }
        }

        protected abstract void Receive(object data, int senderId);
    }
}
