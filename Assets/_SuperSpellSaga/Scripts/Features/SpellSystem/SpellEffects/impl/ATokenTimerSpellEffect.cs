/*
 * A base effect for token-timer spells. For each target, the shared selector fills a pooled list
 * from that target's grid, and every entry whose attachment is a TokenEntryAttachment is passed to
 * the subclass's ApplyTo. The list then goes back to the pool. The effect succeeds if any token
 * was passed on, and fails if none was.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Applies a timer change to the tokens the selector picks on each target's grid. Succeeds when
    /// at least one token was changed.
    /// </summary>
    public abstract class ATokenTimerSpellEffect : ASpellEffect
    {
        protected readonly IGridEntrySelector Selector;

        protected ATokenTimerSpellEffect(IGridEntrySelector selector)
        {
            Selector = selector;
        }

        protected abstract void ApplyTo(TokenEntryAttachment token);

        public override void Execute(SpellCastVO castVo)
        {
            bool changed = false;
            IGridModel gridModel = GlobalContext.GetModel<IGridModel>();

            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                // A list is taken from the pool for each target and returned after use, so no new
                // list is made per target.
                List<IGridEntry> gridEntries = ListPool<IGridEntry>.Get();
                Selector.SelectEntries(gridModel.GetGrid(target.Player), GridCoordinates.Undefined, gridEntries);

                foreach (IGridEntry gridEntry in gridEntries)
                {
                    TokenEntryAttachment token = gridEntry.Attachment as TokenEntryAttachment;
                    // Entries of other kinds that the selector returns are skipped.
                    if (token != null)
                    {
                        ApplyTo(token);
                        // Set as soon as ApplyTo is called, whether or not ApplyTo changed
                        // anything.
                        changed = true;
                    }
                }

                ListPool<IGridEntry>.Pool(gridEntries);
            }

            FinishExecution(changed ? DefaultSpellEffectResult.Success : DefaultSpellEffectResult.Failure);
        }
    }
}
