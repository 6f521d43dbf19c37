/*
 * Signal dispatched with no arguments for its listeners.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class UpdateGridsSignal : Signal
    {

    }
}
