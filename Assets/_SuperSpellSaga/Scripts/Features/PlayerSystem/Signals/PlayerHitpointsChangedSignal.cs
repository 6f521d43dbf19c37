/*
 * Declares an empty signal type carrying a player and two ObscuredInt values from the anti-cheat
 * library.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals
{
    public class PlayerHitpointsChangedSignal : Signal<SuperSpellPlayer, ObscuredInt, ObscuredInt>
    {
    }
}
