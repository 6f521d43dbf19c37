/*
 * Signal carrying just the grid entry concerned, with no destroy details attached.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class GridEntryDestroyedSignal : Signal<IGridEntry>
    {
    }
}
