/*
 * Builds an effect that destroys up to amount tokens on the grid, chosen by a
 * TokenGridEntrySelector and narrowed by a composite filter on mana type and meta information. The
 * single targetManaType and the targetManaTypes array are merged into one list before the filter
 * is built. The FormerlySerializedAs attributes let manaType load data saved under
 * destroyerManaType and targetManaType load data saved under the old name manaType, so existing
 * assets keep their values.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Collections.Filtering.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
	[CreateAssetMenu(fileName = "SpellEffect_DestroyTokens", menuName = "SuperSpellSaga/Spells/Effects/Destroy/Destroy tokens", order = 68)]
    public class DestroyTokensSpellEffectDefinition : ASpellEffectDefinition
	{
		[SerializeField]
		private ObscuredInt amount = default;

		[SerializeField, FormerlySerializedAs("destroyerManaType")]
		private ManaDefinition manaType = default;
		
		[SerializeField, FormerlySerializedAs("manaType"), Tooltip("If null all mana types are used!")]
		private ManaDefinition targetManaType = default;

		[SerializeField]
		private ManaDefinition[] targetManaTypes = default;

		[SerializeField]
		private List<EEffectMetaInformation> metaFilter = default;

		public override ISpellEffect GetEffect()
		{
			CompositeFilter<IGridEntry> filter = new CompositeFilter<IGridEntry>();

			var targetTypes = new List<ManaDefinition>();
			if (targetManaType != null)
				targetTypes.Add(targetManaType);

			if (targetManaTypes != null)
				targetTypes.AddRange(targetManaTypes);

			// With both target fields empty no mana filter is added, so the meta information
			// filter is the only one in the composite.
			if(targetTypes.Count > 0)
				filter.Add(new ManaTypeGridEntryFilter(targetTypes));

			// The meta filter is always added, even when metaFilter is null or empty.
			filter.Add(new MetaInformationGridEntryFilter(metaFilter));

			return new DestroyGridEntriesSpellEffect(new MaximalAmountGridEntrySelectorDecorator(new FilteredGridEntrySelectorDecorator(new TokenGridEntrySelector(), filter), amount), manaType, EDestructionSources.Effect);
		}
	}
}
