/*
 * Typed Photon event: Dispatch raises the event with a payload of T, and incoming events with the
 * same key are cast to T and re-published on EventSignal together with the sender id.
 */
using UnityUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Entities
{
    public class PhotonEvent<T> : APhotonEvent
    {
        public delegate void EventDelegate(T eventData, int senderId);

        private readonly Signal<T, int> eventSignal;

        public ISignal<T, int> EventSignal { get { return this.eventSignal; } }

        public PhotonEvent(byte eventKey) : base(eventKey)
        {
            eventSignal = new Signal<T, int>();
        }

        public bool Dispatch(T data, bool sendReliable)
        {
            return PhotonNetwork.RaiseEvent(EventKey, data, sendReliable, RaiseEventOptions.Default);
        }

        protected override void Receive(object data, int senderId)
        {
            // The cast throws if the received payload is not a T.
            eventSignal.Dispatch((T) data, senderId);
        }
    }
}
