/*
 * Carries the PhotonPlayer reported by OnPhotonPlayerConnected to listeners.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals {
    public class PhotonPlayerConnectedSignal : Signal<PhotonPlayer> { }
}
