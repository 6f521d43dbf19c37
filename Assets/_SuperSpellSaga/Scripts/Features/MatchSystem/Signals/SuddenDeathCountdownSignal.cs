/*
 * Declares a signal whose listeners receive a single int argument when dispatched.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals
{
    public class SuddenDeathCountdownSignal : Signal<int>
    { }
}
