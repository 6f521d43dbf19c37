/*
 * Builds an effect that destroys grid entries picked at random, and can follow it by charging the
 * spell bar for what was destroyed. The selector is built inside out: a random selector, wrapped
 * by a filter on the target mana types, wrapped by a cap of amount entries. When chargeAmount is
 * positive, the destroy effect is wrapped so that CreateChargeSpellEffect receives its result and
 * builds the charge effect from it.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using System.Collections.Generic;
using Collections.Filtering.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
	[CreateAssetMenu(fileName = "SpellEffect_DestroyGridEntries", menuName = "SuperSpellSaga/Spells/Effects/Destroy/Destroy grid entries", order = 68)]
    public class DestroyGridEntriesSpellEffectDefinition : ASpellEffectDefinition
	{
		[SerializeField]
		private ObscuredInt amount = default;

        [SerializeField]
		private ManaDefinition manaType = default;

        [SerializeField, Tooltip("If null all mana types are used!")]
		private ManaDefinition[] targetManaTypes = default;

        [SerializeField]
        private ObscuredInt chargeAmount = default;

		public override ISpellEffect GetEffect()
		{
			CompositeFilter<IGridEntry> filter = new CompositeFilter<IGridEntry>();
            // targetManaTypes is passed as it stands, null or empty included, and this filter is
            // always added.
            filter.Add(new ManaTypeGridEntryFilter(targetManaTypes));

			var destroyEffect = new DestroyGridEntriesSpellEffect(new MaximalAmountGridEntrySelectorDecorator(new FilteredGridEntrySelectorDecorator(new RandomGridEntrySelector(), filter), amount), manaType, EDestructionSources.Effect);

           	// A chargeAmount of zero or less skips charging and returns the bare destroy effect.
           	if (chargeAmount <= 0) return destroyEffect;

            return new OnSpellEffectSuccessfullSpellEffect(destroyEffect, CreateChargeSpellEffect);
		}


        private ISpellEffect CreateChargeSpellEffect(ISpellEffectResult spellEffectResult)
        {
            ObscuredInt chargePower = 0;
            var destroyedList = new List<DestroyedGridEntryVo>();

            // Only a successful result of the destroy effect's own result type gives charge; any
            // other result still yields a charge effect, with power 0 and an empty list. Example:
            // 3 destroyed entries with chargeAmount 2 give chargePower 6.
            if (spellEffectResult is DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult destroyerEffect && spellEffectResult.WasSuccessfull)
            {
                chargePower = destroyerEffect.DestroyeGridEntries.Count * chargeAmount;
                destroyedList.AddRange(destroyerEffect.DestroyeGridEntries);
            }

			return new ChargeSpellBarSpellEffect(chargePower, destroyedList);
        }
    }
}
