/*
 * Signal dispatched with no arguments; listeners learn only that it fired.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class ClearAllGridsSignal : Signal
    {

    }
}
