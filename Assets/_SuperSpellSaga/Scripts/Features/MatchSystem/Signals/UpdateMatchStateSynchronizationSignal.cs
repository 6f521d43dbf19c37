/*
 * Declares a signal whose listeners receive a single ObscuredBool argument when dispatched.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals
{
    public class UpdateMatchStateSynchronizationSignal : Signal<ObscuredBool>
    { }
}
