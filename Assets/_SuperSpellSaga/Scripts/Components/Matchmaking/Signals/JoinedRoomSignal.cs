/*
 * PhotonCallbackComponent dispatches this with no payload from OnJoinedRoom.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals {
    public class JoinedRoomSignal : Signal { }
}
