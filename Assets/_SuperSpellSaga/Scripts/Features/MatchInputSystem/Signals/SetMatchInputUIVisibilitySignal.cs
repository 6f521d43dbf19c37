/*
 * A signal type carrying one bool flag.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals
{
    public class SetMatchInputUIVisibilitySignal : Signal<bool>
    {
    }
}
