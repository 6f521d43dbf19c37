/*
 * Declares a signal whose listeners receive a single SuperSpellPlayer argument.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals
{
    public class CardWaveSpawnedSignal : Signal<SuperSpellPlayer>
    {
    }
}
