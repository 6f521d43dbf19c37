/*
 * Stores the wave settings and keeps one wave data object per player, keyed by the player's match
 * id. A player's data is created the first time it is requested.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;


namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models
{
    public class GridWaveModel : IGridWaveModel
    {
        public ObscuredBool AutoSpawnWaves { get; set; }
        public ObscuredInt DefaultWaveCardCount { get; set; }

        /// <summary>
        /// Keyed by MatchPlayerId rather than the player object, so different player instances with
        /// the same id share data.
        /// </summary>
        private Dictionary<int, GridWavePlayerData> PlayerData { get; set; }

        public GridWaveModel()
        {
            // Waves spawn automatically unless a caller turns this off.
            AutoSpawnWaves = true;
            PlayerData = new Dictionary<int, GridWavePlayerData>();
        }

        public GridWavePlayerData GetPlayerData(SuperSpellPlayer player)
        {
            GridWavePlayerData playerData;

            // A player not yet seen gets a new data object, which is stored, so later calls return
            // the same instance.
            if (!PlayerData.TryGetValue(player.MatchPlayerId, out playerData))
            {
                playerData = new GridWavePlayerData(player);
                PlayerData.Add(player.MatchPlayerId, playerData);
            }

            return playerData;
        }
    }
}
