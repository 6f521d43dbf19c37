/*
 * Signal carrying one grid entry together with the destroy event recording its source, triggering
 * player and mana type.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class DestroyGridEntrySignal : Signal<IGridEntry, GridEntryDestroyEventVO>
    {

    }
}
