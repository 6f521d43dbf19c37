/*
 * Dispatched on OnReceivedRoomListUpdate and carries no room list itself.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals {
    public class RoomListUpdatedSignal : Signal { }
}
