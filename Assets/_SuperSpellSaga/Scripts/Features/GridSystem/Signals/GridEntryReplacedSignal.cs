/*
 * Signal carrying one replace value object naming player, coordinates and the entry.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class GridEntryReplacedSignal : Signal<ReplaceGridEntryVO>
    {
    }
}
