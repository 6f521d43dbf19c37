/*
 * Receives click input from the area world for bosses, slots, stages and ranked heroes, each
 * passed as its own definition or component.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers
{
    public interface IAreaWorldInputAdapter
    {
        void OnBossClicked(AreaDefinition area);

        void OnSlotClicked(MapSlotDefinition slot);

        void OnStageClicked(StageDefinition stage);

        void OnRankedHeroClicked(MapRankedHeroComponent hero);
    }
}
