/*
 * Signal whose listeners receive the SuperSpellPlayer passed on dispatch.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Signals {
    public class PlayerDisconnectedSignal : Signal<SuperSpellPlayer> { }
}
