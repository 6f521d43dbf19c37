/*
 * Builds a spell effect that destroys random grid entries matching a configurable filter and then
 * respawns them through RespawnSpellEffect aimed at the opponent. GetEffect builds the filter from
 * the inspector flags, meta tags and target mana types. It wraps a RandomGridEntrySelector with
 * that filter and count and destroys the picks with source Cast. A lambda then hands the same
 * destroy effect instance to RespawnSpellEffect.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Filters;
using Assets.GameToolBox.Collections.Filtering;
using Collections.Filtering.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "SpellEffect_RespawnGridEntry", menuName = "SuperSpellSaga/Spells/Effects/Respawn grid entry", order = 82)]
	public class RespawnGridEntrySpellEffectDefinition : ASpellEffectDefinition
	{
		[SerializeField] public  ObscuredInt                       count;
		[SerializeField] private ObscuredBool                      includeMana;
		[SerializeField] private ObscuredBool                      includeSpells;
		[SerializeField] private ObscuredBool                      includeTokens;
		[SerializeField] public  ManaDefinition                    manaType;
		[SerializeField] public  List<EEffectMetaInformation>      meta;
		[SerializeField] private ManaDefinition[]                  targetManaTypes;


		public override ISpellEffect GetEffect()
		{
			// Collects one attachment-type filter for each enabled include flag. For example,
			// includeMana and includeTokens set gives two filters, for ManaEntryAttachment and
			// TokenEntryAttachment.
			OrFilter<IGridEntry> filter1 = new OrFilter<IGridEntry>();
			if (includeSpells)
			{
				filter1.Add(new AttachmentTypeGridEntryFilter(typeof(SpellEntryAttachment)));
			}

			if (includeMana)
			{
				filter1.Add(new AttachmentTypeGridEntryFilter(typeof(ManaEntryAttachment)));
			}

			if (includeTokens)
			{
				filter1.Add(new AttachmentTypeGridEntryFilter(typeof(TokenEntryAttachment)));
			}

			// Holds the meta-tag filter, the attachment-type group and the mana-type filter, added
			// in this order.
			CompositeFilter<IGridEntry> filter = new CompositeFilter<IGridEntry>();
			filter.Add(new MetaInformationGridEntryFilter(meta));
			filter.Add(filter1);
			filter.Add(new ManaTypeGridEntryFilter(targetManaTypes));

			// Unlike the Replace definitions, randomness comes from RandomGridEntrySelector itself
			// instead of a randomizing decorator, and count caps the result.
			var gridEntrySelector = new MaximalAmountGridEntrySelectorDecorator(
				new FilteredGridEntrySelectorDecorator(
					new RandomGridEntrySelector(), filter), count);

			// The destruction source is fixed to Cast here; manaType is the only destroy setting
			// taken from the asset.
			var destroyGridEntriesSpellEffect  = new DestroyGridEntriesSpellEffect(gridEntrySelector, manaType, EDestructionSources.Cast);
			// The lambda ignores its result argument and captures destroyGridEntriesSpellEffect,
			// so RespawnSpellEffect receives the very instance that performed the destruction.
			// Creating a second destroy effect instead would break that link.
			return new OnSpellEffectSuccessfullSpellEffect(destroyGridEntriesSpellEffect, result => new RespawnSpellEffect(
				destroyGridEntriesSpellEffect, 
				new OpponentTargetSelector()), null);
		}
	}
}
