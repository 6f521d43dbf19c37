/*
 * Holds the grid dimensions and card-wave settings for a match mode as an asset.
 * AGameModeDefinition.CreateGrid reads the width and height from it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes
{
    [CreateAssetMenu(fileName = "MatchGridDefinition", menuName = "SuperSpellSaga/Game Modes/Grid Definition")]
    public class MatchGridDefinition : ScriptableObject
    {
        [SerializeField] private ObscuredInt gridWidth = 4;
        [SerializeField] private ObscuredInt gridHeight = 4;

        [SerializeField]
        private ObscuredInt waveCardCount = 3;
        [SerializeField]
        private ObscuredInt waveTurnInterval = 8;

        public ObscuredInt GridWidth => gridWidth;
        public ObscuredInt GridHeight => gridHeight;
        /// <summary>
        /// Both sides are cast to int before multiplying and the product is recomputed on each
        /// access. For example, the defaults 4 by 4 give 16.
        /// </summary>
        public ObscuredInt GridSize => (int)gridWidth * (int)gridHeight;

        public ObscuredInt WaveCardCount => waveCardCount;
        public ObscuredInt WaveTurnInterval => waveTurnInterval;
    }
}
