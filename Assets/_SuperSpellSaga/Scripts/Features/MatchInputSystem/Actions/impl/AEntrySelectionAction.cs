/*
 * Base for actions that target one grid entry by id. Both visualization and execution look the
 * entry up by EntryId on the owner's grid at call time and pass it to a subclass hook. If no entry
 * is found, they log a null-entry event tagged with the phase and report failure instead of
 * calling the hook.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using CodeStage.AntiCheat.ObscuredTypes;
using Registries = GameUtilities.Communication.Registries;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.impl
{
    public abstract class AEntrySelectionAction : ASpellChainAction
    {
        /// <summary>
        /// Id looked up through GridService on every call, so the action follows whatever entry
        /// holds this id on the owner's grid when it runs.
        /// </summary>
        public ObscuredInt EntryId;

        /// <summary>
        /// Entry selections never end a chain, so ExecutePlayerActionsCommand keeps the chain's
        /// canceled mark and preview after running one.
        /// </summary>
        public override ObscuredBool FinishesActionChain => false;

        protected sealed override ObscuredBool VisualizeAction()
        {
            if (GetEntry() != null)
            {
                return Visualize(GetEntry());
            }
            Registries.impl.GlobalContext.GetService<MatchLogger>()
                      .Log(new NullEntryInActionEvent(ActionType, NullEntryInActionEvent.EActionState.Visualization), Owner);
            return false;
        }

        public sealed override ObscuredBool Execute()
        {
            if (GetEntry() != null)
            {
                return Execute(GetEntry());
            }
            Registries.impl.GlobalContext.GetService<MatchLogger>()
                      .Log(new NullEntryInActionEvent(ActionType, NullEntryInActionEvent.EActionState.Execution), Owner);
            return false;
        }

        /// <summary>
        /// Resolves the owner's grid from the grid model first, because entry ids are looked up per
        /// grid.
        /// </summary>
        private IGridEntry GetEntry()
        {
            GridSystem.Models.api.IGameGrid grid = Registries.impl.GlobalContext.GetModel<GridSystem.Models.IGridModel>().GetGrid(Owner);
            return Registries.impl.GlobalContext.GetService<GridService>().GetEntryById(grid, EntryId);
        }

        protected abstract ObscuredBool Visualize(IGridEntry entry);
        protected abstract ObscuredBool Execute(IGridEntry entry);

        protected AEntrySelectionAction(SuperSpellPlayer owner, ObscuredInt executionTurn, ObscuredInt entryId)
            : base(owner, executionTurn)
        {
            EntryId = entryId;
        }
    }
}
