/*
 * Signal carrying one value object with a player and the cleared grid entries.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class BlockedGridClearedSignal : Signal<BlockedGridClearVO>
    {
    }
}
