/*
 * Sends turn handshakes to the other clients over a fixed Photon view. It re-raises each received
 * handshake as a TurnHandshakeReceivedSignal, so receivers handle them through signals.
 */
using Assets._SuperSpellSaga.Scripts.Components.Common.Components;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Components
{
    public class MatchRpcHandler : ARpcHandlerComponent
    {
        protected override int PhotonViewId
        {
            // Every client uses this same fixed view ID, which lets the RPC reach the matching
            // component on the other side.
            get { return 124; }
        }

        public void TransmitHandshake(TurnHandshakeVO handshake)
        {
            // With OthersBuffered, the sender does not receive its own handshake. Photon also
            // buffers the call for clients that join the room later.
            RPC("TransmitHandshakeRPC", PhotonTargets.OthersBuffered, handshake);
        }

        [PunRPC]
        private void TransmitHandshakeRPC(TurnHandshakeVO data)
        {
            GlobalContext.GetSignal<TurnHandshakeReceivedSignal>().Dispatch(data);
        }
    }
}
