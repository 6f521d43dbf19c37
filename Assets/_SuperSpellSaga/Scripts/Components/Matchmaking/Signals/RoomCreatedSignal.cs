/*
 * Dispatched with no payload when PUN's OnCreatedRoom callback fires.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals {
    public class RoomCreatedSignal : Signal { }
}
