/*
 * Dispatched with no payload from PhotonCallbackComponent's OnLeftLobby callback.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals {
    public class LeftLobbySignal : Signal { }
}
