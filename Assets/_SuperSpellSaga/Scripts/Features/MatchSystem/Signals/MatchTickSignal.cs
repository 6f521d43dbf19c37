/*
 * A payload-free signal that MatchTickService listens to in order to run its queued tick
 * callbacks.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals
{
    public class MatchTickSignal : Signal
    {
    }
}
