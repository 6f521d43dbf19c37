/*
 * Destroys every entry its selector picks around the token's coordinates on the owner's grid. It
 * does this once on attach and again after each grid update. Each destruction is credited to the
 * token's creator, with source Effect and the token's mana type. The selected entries are
 * collected in a pooled list that goes back to the pool once dispatch is done.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    using GameUtilities.Communication.Registries.impl;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
    using System.Collections.Generic;
    using Assets.GameToolBox.GameUtilities.Pooling.impl;

    public class EntryDestroyerTokenEffect : ATokenEffect
    {
        private readonly IGridEntrySelector entrySelector;

        public EntryDestroyerTokenEffect(IGridEntrySelector entrySelector)
        {
            this.entrySelector = entrySelector;
        }

        protected override void AttachTo(TokenEntryAttachment token)
        {
            GlobalContext.GetSignal<UpdateGridsSignal>()
                         .AddListener(OnGridUpdated);
            // Running once at attach destroys entries that are already in range without waiting
            // for the next grid update.
            OnGridUpdated();
        }

        protected override void Detach(bool isCleanupOnly)
        {
            GlobalContext.GetSignal<UpdateGridsSignal>()
                         .RemoveListener(OnGridUpdated);

            base.Detach(isCleanupOnly);
        }

        private void OnGridUpdated()
        {
            IGameGrid grid = GlobalContext.GetModel<IGridModel>()
                                          .GetGrid(token.Owner);
            // One event object is shared by every destruction dispatched in this pass.
            var destroyEvent = new GridEntryDestroyEventVO(EDestructionSources.Effect, token.Creator, token.ManaType);
            List<IGridEntry> selectedEntries = ListPool<IGridEntry>.Get();
            // The selector fills the pooled list with entries chosen relative to the token's own
            // coordinates.
            entrySelector.SelectEntries(grid, token.GridEntry.Coordinates, selectedEntries);
            foreach (IGridEntry entry in selectedEntries)
            {
                GlobalContext.GetSignal<DestroyGridEntrySignal>()
                             .Dispatch(entry, destroyEvent);
            }
            // The list goes back to the pool here, so it must not be held or read after this
            // point.
            ListPool<IGridEntry>.Pool(selectedEntries);
        }
    }
}
