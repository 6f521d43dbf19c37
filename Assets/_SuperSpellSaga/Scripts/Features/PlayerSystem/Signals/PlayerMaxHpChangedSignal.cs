/*
 * Declares an empty signal type carrying a player and a single ObscuredInt value.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals
{
    public class PlayerMaxHpChangedSignal : Signal<SuperSpellPlayer, ObscuredInt>
    {
    }
}
