/*
 * Plain data holder pairing an area and a stage with their indices and point totals; its public
 * fields have no validation.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper
{
    public class MapProgressVO
    {
        public AreaDefinition area;
        public int areaIndex;
        public StageDefinition stage;
        public int stageIndex;
        public int stagePoints;
        public int VictoryPoints;
    }
}
