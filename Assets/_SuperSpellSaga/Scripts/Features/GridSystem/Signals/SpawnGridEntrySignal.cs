/*
 * Signal carrying a spawn value object; GridEntrySpawnDeniedSignal carries the same type.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class SpawnGridEntrySignal : Signal<GridEntrySpawnVO>
    {
    }
}
