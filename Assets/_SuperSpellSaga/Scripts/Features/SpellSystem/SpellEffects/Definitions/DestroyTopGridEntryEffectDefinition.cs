/*
 * Builds an effect that destroys up to a configured count of grid entries taken in top-to-bottom
 * order. A random entry selector is wrapped by the top-to-bottom ordering decorator and then
 * capped by count. The result is passed with the mana type and destruction source to
 * DestroyGridEntriesSpellEffect.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_DestroyTopGridEntry", menuName = "SuperSpellSaga/Spells/Effects/Destroy top entry", order = 68)]
    public class DestroyTopGridEntryEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ManaDefinition manaType;
        [SerializeField]
        private ObscuredInt count;

        public override ISpellEffect GetEffect()
        {
            // Ordering runs before the cap, so count 1 destroys just the first entry the
            // top-to-bottom decorator yields.
            return new DestroyGridEntriesSpellEffect(
                new MaximalAmountGridEntrySelectorDecorator(
                    new TopToBottomOrderGridEntrySelectorDectorator(
                        new RandomGridEntrySelector()), count),
                manaType,
                source);
        }

        [SerializeField]
        private EDestructionSources source = EDestructionSources.Effect;
    }
}
