/*
 * Signal with no payload, looked up by its own type through GlobalContext.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Signals {
    public class MatchReadyToStartSignal : Signal { }
}
