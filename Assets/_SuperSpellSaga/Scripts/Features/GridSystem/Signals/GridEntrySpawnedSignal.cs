/*
 * Signal carrying the player first and the grid entry second, in that order.
 */
using UnityUtilities.Communication.Signals.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class GridEntrySpawnedSignal : Signal<SuperSpellPlayer, IGridEntry>
    {
    }
}
