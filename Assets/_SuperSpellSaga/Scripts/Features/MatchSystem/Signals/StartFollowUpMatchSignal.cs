/*
 * Declares a signal that is dispatched without any payload to its listeners.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals
{
    public class StartFollowUpMatchSignal : Signal
    { }
}
