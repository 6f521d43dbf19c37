/*
 * Spawns the next wave of grid entries for one player from the per-player data held in
 * GridWaveModel. The base wave card count is passed through the card count modifier model. Only a
 * positive result makes the player's wave provider build cards, each dispatched as a
 * SpawnGridEntrySignal. After a wave the wave index advances and the next spawn turn is scheduled.
 * CardWaveSpawnedSignal is dispatched whether or not a wave was spawned.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands
{
    public class SpawnNextWaveForPlayerCommand : ICommand<SuperSpellPlayer>
    {
        private readonly GridWaveModel model;

        public SpawnNextWaveForPlayerCommand(GridWaveModel model)
        {
            this.model = model;
        }

        public void Execute(SuperSpellPlayer player)
        {
            ObscuredInt cardCount = model.GetPlayerData(player).WaveCardCount;
            // The modifier gets the player and the base count, and its result decides the wave. A
            // result of zero or below skips the wave entirely.
            ObscuredInt newCardCount = GlobalContext.GetModel<IWaveCardCountModifierModel>().GetModifier(player, cardCount);
            
            // When skipped, the wave index, LastWaveTurn and next spawn turn all stay unchanged.
            if ((int)newCardCount > 0)
            {
                var waveData = model.GetPlayerData(player);
                var waveIndex = (int)waveData.WaveIndex;
                var waveVo = GridWaveVO.Create(player, (ObscuredInt)waveIndex, newCardCount);
                // Each card goes out as its own SpawnGridEntrySignal, in the order the provider
                // returns them.
                foreach (var waveCard in waveData.WaveProvider.GetWaveCards(waveVo))
                {
                    GlobalContext.GetSignal<SpawnGridEntrySignal>().Dispatch(waveCard);
                }

                waveData.LastWaveTurn = GlobalContext.GetModel<IMatchStateModel>().CurrentTurn;
                // The VO above was built with the old index, so the next call uses index + 1.
                waveData.WaveIndex = (ObscuredInt)(waveIndex + 1);

                // Next spawn turn is the current turn plus the mode's WaveTurnInterval. For
                // example, turn 5 with an interval of 3 gives turn 8.
                var nextTurn = (int)GlobalContext.GetModel<IMatchStateModel>().CurrentTurn + (int)GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.GridConfiguration.WaveTurnInterval;

                waveData.SetNextSpawnTurn(EWaveTurnUpdateReasons.Spawn, nextTurn, this);
            }
            
            // Dispatched after a wave and also after a skipped one.
            GlobalContext.GetSignal<CardWaveSpawnedSignal>().Dispatch(player);
        }
    }
}
