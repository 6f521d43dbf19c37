/*
 * Definition that destroys random mana entries and heals once the destroy succeeds. GetEffect
 * sequences destroy audio with a destroy step wrapped in OnSpellEffectSuccessfullSpellEffect,
 * whose follow-up factory returns a heal driven by CastPowerProvider. The two mana fields play
 * different roles: targetManaType chooses which entries are taken, while manaType is passed to the
 * destroy effect.
 */
using Collections.Filtering.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.PowerProviders;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    [CreateAssetMenu(fileName = "SpellEffect_DestroyAndHeal", menuName = "SuperSpellSaga/Spells/Effects/Destroy/Destroy and Heal", order = 68)]
    public class DestroyCardAndHealSpellEffectDefinition : ASpellEffectDefinition
    {
        /// <summary>
        /// Cap on the number of destroyed entries; defaults to one.
        /// </summary>
        [SerializeField]
        private ObscuredInt count = 1;
        
        [SerializeField]
        private ManaDefinition manaType;
        
        [SerializeField]
        private ManaDefinition targetManaType;
        
        [SerializeField]
        private EDestructionSources source;

        [SerializeField]
        protected SpellAudioDefinition destroyAudio;

       public override ISpellEffect GetEffect()
        {
            CompositeFilter<IGridEntry> compositeFilter = new CompositeFilter<IGridEntry>();
            compositeFilter.Add(new ManaTypeGridEntryFilter(targetManaType));
            // The filter is applied before the cap, so with count 1 and four matching entries, one
            // of the four is chosen.
            IGridEntrySelector selector = new MaximalAmountGridEntrySelectorDecorator(new FilteredGridEntrySelectorDecorator(new RandomGridEntrySelector(), compositeFilter), count);
            return new SpellEffectSequence(new ISpellEffect[]{new AudioSpellEffect(destroyAudio), new OnSpellEffectSuccessfullSpellEffect(new DestroyGridEntriesSpellEffect(selector, manaType, source), GetFollowupEffect)});
        }

        /// <summary>
        /// Static because it reads no asset field; it ignores the result, so the heal is the same
        /// however many entries were destroyed, and its amount comes from CastPowerProvider.
        /// </summary>
        private static ISpellEffect GetFollowupEffect(ISpellEffectResult result)
        {
            return new HealSpellEffect(new CastPowerProvider());
        }
    }
}
