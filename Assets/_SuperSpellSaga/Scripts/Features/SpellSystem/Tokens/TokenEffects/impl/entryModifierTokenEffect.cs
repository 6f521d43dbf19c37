/*
 * Keeps one modifier applied to exactly the set of entries the selector picks around the token on
 * the owner's grid. It re-evaluates once on attach and again after each grid update.
 * modifiedEntries records which entries carry the modifier right now. Each update adds the
 * modifier to newly selected entries and removes it from entries that dropped out of the
 * selection. A full detach strips it from all of them, while a cleanup-only detach leaves them
 * untouched.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    using GameUtilities.Communication.Registries.impl;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers;
    using System.Collections.Generic;
    using Assets.GameToolBox.GameUtilities.Pooling.impl;

    public class EntryModifierTokenEffect : ATokenEffect
    {
        private readonly IGridEntrySelector entrySelector;
        private readonly IGridEntryModifier modifier;
        /// <summary>
        /// Because this is a HashSet, Add returns false for an entry that is already modified, so
        /// the modifier is never added twice to the same entry.
        /// </summary>
        private readonly HashSet<IGridEntry> modifiedEntries;

        public EntryModifierTokenEffect(IGridEntryModifier modifier, IGridEntrySelector entrySelector)
        {
            this.modifier = modifier;
            this.entrySelector = entrySelector;
            modifiedEntries = new HashSet<IGridEntry>();
        }

        protected override void AttachTo(TokenEntryAttachment token)
        {
            GlobalContext.GetSignal<UpdateGridsSignal>()
                         .AddListener(OnGridUpdated);
            OnGridUpdated();
        }

        protected override void Detach(bool isCleanupOnly)
        {
            GlobalContext.GetSignal<UpdateGridsSignal>()
                         .RemoveListener(OnGridUpdated);
            // A cleanup-only detach skips removal, so entries keep the modifier and the set keeps
            // its contents.
            if (!isCleanupOnly)
            {
                RemoveModifier();
            }


            base.Detach(isCleanupOnly);
        }

        private void OnGridUpdated()
        {
            // While the token's entry is off the grid, nothing changes, and entries modified
            // earlier keep the modifier.
            if (!token.GridEntry.IsOnGrid)
            {
                return;
            }

            IGameGrid grid = GlobalContext.GetModel<IGridModel>()
                                          .GetGrid(token.Owner);
            List<IGridEntry> selectedEntries = ListPool<IGridEntry>.Get();
            entrySelector.SelectEntries(grid, token.GridEntry.Coordinates, selectedEntries);
            List<IGridEntry> toBeRemovedEntries = ListPool<IGridEntry>.Get();
            // This list starts as a copy of every modified entry, and each entry that is still
            // selected is struck off it. For example, with modified {A,B} and selected {B,C}, C
            // gains the modifier, A loses it and B is left alone.
            toBeRemovedEntries.AddRange(modifiedEntries);

            foreach (IGridEntry entry in selectedEntries)
            {
                toBeRemovedEntries.Remove(entry);

                // The modifier is added only when the entry is new to the set.
                if (modifiedEntries.Add(entry))
                {
                    entry.Attachment.ModifierMap.AddModifier(modifier);
                }
            }

            foreach (IGridEntry entry in toBeRemovedEntries)
            {
                modifiedEntries.Remove(entry);
                entry.Attachment.ModifierMap.RemoveModifier(modifier);
            }

            ListPool<IGridEntry>.Pool(selectedEntries);
        }

        private void RemoveModifier()
        {
            foreach (IGridEntry entry in modifiedEntries)
            {
                entry.Attachment.ModifierMap.RemoveModifier(modifier);
            }

            // Clearing the set means a later attach starts from an empty set.
            modifiedEntries.Clear();
        }
    }
}
