/*
 * Signal carrying the game event that just switched from Scheduled to Running.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals
{
    public class GameEventStartedSignal : Signal<GameEvent>{}
}
