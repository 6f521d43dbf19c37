/*
 * Model of grid waves: whether waves spawn automatically, the default card count per wave, and
 * each player's wave data.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models
{
    public interface IGridWaveModel : IModel
    {
        ObscuredBool AutoSpawnWaves { get; }

        ObscuredInt DefaultWaveCardCount { get; }

        GridWavePlayerData GetPlayerData(SuperSpellPlayer player);
    }
}
