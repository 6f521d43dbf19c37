/*
 * Signal carrying a player and any enumerable set of grid coordinates on that player's grid.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class RandomizeGridSignal : Signal<SuperSpellPlayer, IEnumerable<GridCoordinates>>
    {
    }
}
