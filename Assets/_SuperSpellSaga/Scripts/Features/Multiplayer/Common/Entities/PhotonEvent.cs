/*
 * Payload-free Photon event: Send raises the event code with null content, and any incoming event
 * with that code fires EventSignal with just the sender's id.
 */
using UnityUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Entities
{
    public class PhotonEvent : APhotonEvent
    {
        private readonly Signal<int> eventSignal;

        public ISignal<int> EventSignal { get { return this.eventSignal; } }

        public PhotonEvent(byte eventKey) : base(eventKey)
        {
            eventSignal = new Signal<int>();
        }

        public bool Send(bool sendReliable)
        {
            // Returns Photon's result from RaiseEvent, using the default raise options.
            return PhotonNetwork.RaiseEvent(EventKey, null, sendReliable, RaiseEventOptions.Default);
        }

        protected override void Receive(object data, int senderId)
        {
            eventSignal.Dispatch(senderId);
        }
    }
}
