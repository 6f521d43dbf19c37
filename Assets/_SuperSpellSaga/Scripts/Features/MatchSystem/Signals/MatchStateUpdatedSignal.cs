/*
 * Declares a signal whose listeners receive one EMatchPhases value as their only argument.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals
{
    public class MatchStateUpdatedSignal : Signal<EMatchPhases>
    {
    }
}
