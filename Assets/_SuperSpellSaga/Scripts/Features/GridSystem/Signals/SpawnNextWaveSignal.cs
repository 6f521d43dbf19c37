/*
 * Signal with no payload, so it names no particular player.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class SpawnNextWaveSignal : Signal
    {
    }
}
