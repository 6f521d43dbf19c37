/*
 * Signal carrying the Id of a game event whose end was detected.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals
{
    public class GameEventEndedSignal : Signal<string>{}
}
