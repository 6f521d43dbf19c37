/*
 * Carries the quest reward that QuestDetailsDialog reads in OnContextChanged to set up its
 * display.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class QuestDetailsDialogContext : IDialogContext
    {
        public MapReward QuestReward;

        public QuestDetailsDialogContext(MapReward questReward)
        {
            QuestReward = questReward;
        }
    }
}
