/*
 * Declares a signal whose listeners receive a single bool argument when dispatched.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals
{
    public class SetMatchTimeOutEnabledSignal : Signal<bool>
    {
    }
}
