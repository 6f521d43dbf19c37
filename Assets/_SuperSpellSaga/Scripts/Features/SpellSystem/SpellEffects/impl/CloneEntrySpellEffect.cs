/*
 * Copies grid entries chosen by a selector on each target's grid by spawning new entries with the
 * same attachments through a SpawnGridEntryComponent. The spawn uses the caster, the cast's effect
 * proxy, the target player, the spawn source and the card's level, with no fixed coordinate. The
 * effect finishes with Success once every target is processed, whether or not anything was
 * selected.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    public class CloneEntrySpellEffect : ASpellEffect
    {
        private readonly ESpawnSources source;
        private readonly IGridEntrySelector selector;
        private readonly ObscuredInt count;

        /// <summary>
        /// Each instance, including each clone, gets its own spawn component from this initializer.
        /// </summary>
        private readonly SpawnGridEntryComponent spawnGridEntryComponent = new SpawnGridEntryComponent();

        public CloneEntrySpellEffect(ESpawnSources source, IGridEntrySelector selector, ObscuredInt count)
        {
            this.source = source;
            this.selector = selector;
            this.count = count;
        }

        public override void Execute(SpellCastVO castVo)
        {
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                List<IGridEntry> gridEntries = ListPool<IGridEntry>.Get();

                // Selection runs on the target player's grid with no origin coordinate.
                selector.SelectEntries(GlobalContext.GetModel<IGridModel>().GetGrid(target.Player), GridCoordinates.Undefined, gridEntries);

                foreach (IGridEntry gridEntry in gridEntries)
                {
                    // Each selected entry's attachment is spawned again for the target player,
                    // with the card level cast to int for the component.
                    spawnGridEntryComponent.Execute(castVo.Caster, castVo.EffectProxy, target.Player, source, gridEntry.Attachment, GridCoordinates.Undefined, (int)castVo.Card.Level);
                }

                // The pooled list is returned before moving to the next target, so entries must
                // not be kept beyond this loop.
                ListPool<IGridEntry>.Pool(gridEntries);
            }

            FinishExecution(SpellEffectResults.DefaultSpellEffectResult.Success);
        }

        public override ISpellEffect Clone()
        {
            return new CloneEntrySpellEffect(source, selector, count);
        }
    }
}
