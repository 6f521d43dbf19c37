/*
 * Declares an internal signal that carries no payload to its listeners.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals
{
    internal class MatchEndingSignal : Signal
    {
    }
}
