/*
 * Parameterless signal that RequestUpdateController dispatches whenever the polled update count
 * changes.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Support.Signals
{

    public class SupportRequestUpdateSignal : Signal
    {
    }

}
