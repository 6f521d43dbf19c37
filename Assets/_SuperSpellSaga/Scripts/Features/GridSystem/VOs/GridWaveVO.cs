/*
 * Serializable record of one player's wave, its index and card amount, built only through two
 * factory methods; after creation only CardAmount can be changed from outside.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs
{
    [Serializable]
    public class GridWaveVO
    {
        public SuperSpellPlayer Player { get; private set; }
        public ObscuredInt WaveIndex { get; private set; }
        public ObscuredInt CardAmount { get; set; }

        public static GridWaveVO Create(SuperSpellPlayer player, ObscuredInt waveIndex, ObscuredInt cardAmount)
        {
            return new GridWaveVO
            {
                WaveIndex = waveIndex,
                CardAmount = cardAmount,
                Player = player
            };
        }

        /// <summary>
        /// Copies the three values into a new object, so changing CardAmount on the copy leaves the
        /// source unchanged; a null argument throws.
        /// </summary>
        public static GridWaveVO Create(GridWaveVO gridWaveVo)
        {
            return new GridWaveVO
            {
                WaveIndex = gridWaveVo.WaveIndex,
                CardAmount = gridWaveVo.CardAmount,
                Player = gridWaveVo.Player
            };

        }
    }
}
