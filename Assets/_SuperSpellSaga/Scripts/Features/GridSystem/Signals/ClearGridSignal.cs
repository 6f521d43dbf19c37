/*
 * Signal carrying a player and a destroy event giving source, source player and mana.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class ClearGridSignal : Signal<SuperSpellPlayer, GridEntryDestroyEventVO>
    {
    }
}
