/*
 * Destroys the grid entries a selector chooses on each target's grid and reports all destroyed
 * entries in one result. For each target, a new DestroyGridEntriesComponent is built with the
 * selector, mana type and source, its caster is set to the cast's effect proxy, and the entries it
 * returns are gathered. The nested result class wraps that list and counts the effect as
 * successful only when something was destroyed.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Spell effect which destroys matching entries on the grid
    /// </summary>
    public class DestroyGridEntriesSpellEffect : ASpellEffect
    {
        private readonly IGridEntrySelector selector;
        private readonly ManaDefinition manaType;
        private readonly EDestructionSources source;

        /// <summary>
        /// Holds the list from the latest Execute.
        /// </summary>
        private IList<DestroyedGridEntryVo> destroyedGridEntries;

        public DestroyGridEntriesSpellEffect(IGridEntrySelector selector, ManaDefinition manaType, EDestructionSources source)
        {
            this.selector = selector;
            this.manaType = manaType;
            this.source = source;
        }

        public override void Execute(SpellCastVO castVo)
        {
            List<DestroyedGridEntryVo> destroys = new List<DestroyedGridEntryVo>();

            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                // Built anew for each target.
                DestroyGridEntriesComponent component = new DestroyGridEntriesComponent(selector, manaType, source);
                // The effect proxy, which ChangeEffectProxySpellEffect can set, is passed as the
                // component's caster instead of castVo.Caster.
                component.Caster = castVo.EffectProxy;
                destroys.AddRange(component.Execute(target.Player));
            }

            destroyedGridEntries = destroys;

            // The result holds the same list instance stored in destroyedGridEntries.
            FinishExecution(new DestroyEntriesSpellEffectResult(destroyedGridEntries));
        }

        public override ISpellEffect Clone()
        {
            return new DestroyGridEntriesSpellEffect(selector, manaType, source);
        }

        public class DestroyEntriesSpellEffectResult : ISpellEffectResult
        {
            public IList<DestroyedGridEntryVo> DestroyeGridEntries { get; private set; }
            /// <summary>
            /// An empty list, for example when the selector matched nothing on any grid, counts as
            /// unsuccessful.
            /// </summary>
            public bool WasSuccessfull => DestroyeGridEntries.Count > 0;

            public DestroyEntriesSpellEffectResult(IList<DestroyedGridEntryVo> destroyedGridEntries)
            {
                DestroyeGridEntries = destroyedGridEntries;
            }
        }
    }
}
