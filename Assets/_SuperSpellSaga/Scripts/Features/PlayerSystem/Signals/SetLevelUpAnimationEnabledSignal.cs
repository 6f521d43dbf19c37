/*
 * Declares an empty signal type whose listeners receive a single ObscuredBool flag.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals
{
    public class SetLevelUpAnimationEnabledSignal : Signal<ObscuredBool>
    {
    }
}
