/*
 * Signal carrying a spawn value object, the same payload type SpawnGridEntrySignal uses.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class GridEntrySpawnDeniedSignal : Signal<GridEntrySpawnVO>
    {
    }
}
