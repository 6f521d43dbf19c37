/*
 * Carries the short error code from OnPhotonCreateRoomFailed only.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals {
    public class RoomCreationFailedSignal : Signal<short> { }
}
