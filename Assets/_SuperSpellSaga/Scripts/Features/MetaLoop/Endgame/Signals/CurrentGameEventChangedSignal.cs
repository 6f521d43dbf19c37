/*
 * Signal carrying the newly selected game event, or null when none exists.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals
{
    public class CurrentGameEventChangedSignal : Signal<GameEvent>{}
}
