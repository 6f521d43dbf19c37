/*
 * Carries the PhotonPlayer reported by OnPhotonPlayerDisconnected to listeners.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals {
    public class PhotonPlayerDisconnectedSignal : Signal<PhotonPlayer> { }
}
