/*
 * Signal carrying one obscured flag and no player, so it applies globally.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class SetWaveAutoSpawningSignal : Signal<ObscuredBool>
    {

    }
}
