/*
 * Signal carrying only the player whose next wave is meant.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class SpawnNextWaveForPlayerSignal : Signal<SuperSpellPlayer>
    {
    }
}
