/*
 * Signal carrying a single grid entry and no other data for listeners.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class HighlightGridEntrySignal : Signal<IGridEntry>
    {
    }
}
