/*
 * Signal type carrying a DebugData payload.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Debugging.Signals
{
    public class ReportDebugDataSignal : Signal<DebugData>
    {
    }
}
