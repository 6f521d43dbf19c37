/*
 * Declares a signal whose listeners receive an ObscuredBool and an untyped object.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals
{
    public class RequestMatchPauseSignal : Signal<ObscuredBool, object>
    {
    }
}
