/*
 * Dialog context that carries a single settable area definition, ActiveArea.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace _SuperSpellSaga.Scripts.Features.MetaLoop.WorldMap
{
    public class QuestListDialogContext : IDialogContext
    {
        public AreaDefinition ActiveArea
        {
            get;
            set;
        }
    }
}
