/*
 * Builds an effect that destroys spell entries in creation order, up to a configured count. A
 * spell selector is ordered by creation and capped by count, then handed with the mana type and
 * destruction source to DestroyGridEntriesSpellEffect.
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
    [CreateAssetMenu(fileName = "SpellEffect_DestroyNewestSpell", menuName = "SuperSpellSaga/Spells/Effects/Destroy newest spell", order = 68)]
    public class DestroyNewestSpellSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ManaDefinition manaType;
        [SerializeField]
        private ObscuredInt count;

        public override ISpellEffect GetEffect()
        {
            // Ordering runs before the cap, so with count 2 the first two entries in the creation
            // ordering are the ones destroyed.
            return new DestroyGridEntriesSpellEffect(
                new MaximalAmountGridEntrySelectorDecorator(
                    new CreateOrderGridEntrySelectorDecorator(
                        new SpellGridEntrySelector()), count),
                manaType, 
                source);
        }

        [SerializeField]
        private EDestructionSources source = EDestructionSources.Effect;
    }
}
