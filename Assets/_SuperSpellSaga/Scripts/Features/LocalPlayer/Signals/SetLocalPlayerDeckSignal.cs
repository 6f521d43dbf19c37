/*
 * Declares a signal whose dispatches carry a sequence of anti-cheat ObscuredLong values.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals
{
    public class SetLocalPlayerDeckSignal : Signal<IEnumerable<ObscuredLong>> { }
}
