/*
 * A signal type whose dispatch carries one GridCoordinates value.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals
{
    public class InvalidCastStartSignal : Signal<GridCoordinates>
    {
        
    }
}
