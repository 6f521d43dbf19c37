/*
 * Declares a signal whose listeners receive a MatchResultVO, the same result type used elsewhere.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals
{
    public class MatchFinishedSignal : Signal<MatchResultVO>
    {
    }
}
