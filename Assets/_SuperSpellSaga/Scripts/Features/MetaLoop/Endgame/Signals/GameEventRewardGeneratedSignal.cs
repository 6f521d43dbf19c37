/*
 * Signal type with a single string payload.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals
{
    public class GameEventRewardGeneratedSignal : Signal<string>{}
}
