/*
 * Holds one player's wave state: next spawn turn, a pending delay counter, wave provider, card
 * count and index. Next spawn turn changes only through SetNextSpawnTurn, which announces each
 * real change on NextWaveTurnUpdatedSignal.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Controllers;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs
{
    public class GridWavePlayerData
    {
        public readonly SuperSpellPlayer Player;
        public ObscuredInt NextSpawnTurn { get; private set; }
        public ObscuredInt SpawnDelay { get; private set; }
        public ICardWaveProvider WaveProvider;
        public ObscuredInt WaveCardCount;
        public ObscuredInt WaveIndex;
        public ObscuredInt LastWaveTurn;

        public GridWavePlayerData(SuperSpellPlayer player)
        {
            Player = player;
        }

        public void SetNextSpawnTurn(EWaveTurnUpdateReasons reason, int turn, object caller)
        {
            // Setting the same turn again returns early and dispatches nothing.
            if (turn == NextSpawnTurn)
                return;

            NextSpawnTurn = turn;
            GlobalContext.GetSignal<NextWaveTurnUpdatedSignal>().Dispatch(Player, caller, reason, turn);
        }

        public void ConsumeDelayTurn()
        {
            // The delay stops at zero here; at 0 the call does nothing.
            if (SpawnDelay > 0)
                SpawnDelay--;
        }

        public void ModifyNextSpawnTurn(EWaveTurnUpdateReasons reason, int delta, object caller)
        {
            // Both values shift by delta: turn 6, delay 0, delta 2 gives turn 8, delay 2 and one
            // signal; delta 0 sends nothing.
            SpawnDelay += delta;
            SetNextSpawnTurn(reason, NextSpawnTurn + delta, caller);
        }
    }
}
