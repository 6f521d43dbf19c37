/*
 * Signal carrying the setup value object with grid creator and wave card count.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class SetupGridSignal : Signal<GridSetupVO>
    {
    }
}
