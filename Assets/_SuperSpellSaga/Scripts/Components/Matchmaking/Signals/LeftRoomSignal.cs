/*
 * Dispatched from OnLeftRoom. PhotonCallbacksConfig binds it to LeftRoomCommand.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals {
    public class LeftRoomSignal : Signal { }
}
