/*
 * A payload-free signal that MatchContextComponent dispatches once its context is installed.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals
{
    public class SetupMatchSignal : Signal
    {
    }
}
