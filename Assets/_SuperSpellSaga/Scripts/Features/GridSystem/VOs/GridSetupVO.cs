/*
 * Bundles the grid creator with the cards per wave, both fixed at construction, as the payload of
 * SetupGridSignal.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Entities;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs
{
    public class GridSetupVO
    {
        public readonly IGridCreator GridCreator;
        public readonly ObscuredInt WaveCardCount;

        public GridSetupVO(IGridCreator gridCreator, ObscuredInt waveCardCount)
        {
            GridCreator = gridCreator;
            WaveCardCount = waveCardCount;
        }
    }
}
