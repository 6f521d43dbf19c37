/*
 * Signal carrying a player and an obscured card count for that player's waves.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class SetCardsPerWaveSignal : Signal<SuperSpellPlayer, ObscuredInt>
    {
    }
}
