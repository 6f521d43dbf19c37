/*
 * Signal type that hands one int value to each listener when dispatched.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.Signals
{
    public class ShowRandomReplaySignal : Signal<int>
    {
    }
}
