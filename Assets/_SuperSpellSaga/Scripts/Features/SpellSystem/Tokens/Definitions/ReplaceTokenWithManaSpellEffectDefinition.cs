/*
 * Builds a spell effect that destroys tokens on the grid and spawns mana cards where they stood.
 * GetEffect picks random token entries up to count for a DestroyGridEntriesSpellEffect.
 * CreateReplacementSpellEffect then reads the destroyed coordinates from its result and requests
 * one mana card from replacementManaDefinitions for each of them.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "SpellEffect_ReplaceManaWithToken", menuName = "SuperSpellSaga/Spells/Effects/Replace/Token -> Mana")]
	public class ReplaceTokenWithManaSpellEffectDefinition : ASpellEffectDefinition
	{
		/// <summary>
		/// Passed to DestroyGridEntriesSpellEffect together with destructionSource, not used when
		/// choosing what to destroy.
		/// </summary>
		[SerializeField] private ManaDefinition             manaType;
		[SerializeField] private ManaDefinition[]           replacementManaDefinitions;
		[SerializeField] private EDestructionSources        destructionSource;
		[SerializeField] private ESpawnSources              spawnSource;
		/// <summary>
		/// Has no initializer, so it starts at 0 on a new asset, unlike the Mana to Token variant,
		/// which starts at 1.
		/// </summary>
		[SerializeField] private ObscuredInt                count;

		public override ISpellEffect GetEffect()
		{
			// TokenGridEntrySelector is built without arguments here, so any token entry can be
			// picked, in random order, up to count.
			return new OnSpellEffectSuccessfullSpellEffect(new DestroyGridEntriesSpellEffect(new MaximalAmountGridEntrySelectorDecorator(
				new RandomizedGridEntrySelectorDectorator(
					new TokenGridEntrySelector()), count), manaType, destructionSource), CreateReplacementSpellEffect);
		}

		private ISpellEffect CreateReplacementSpellEffect(ISpellEffectResult spellEffectResult)
		{
			// Only a destruction result carries coordinates. Any other result returns
			// EmptySpellEffect, so the follow-up is never null.
			if (spellEffectResult is DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult result)
			{
				List<GridCoordinates> coordinates = new List<GridCoordinates>();
				foreach (var vo in result.DestroyeGridEntries)
				{
					coordinates.Add(vo.Coordinate);
				}
				// The spawn count equals the number of coordinates collected. For example, three
				// destroyed tokens at (0,0), (2,1) and (4,3) request three mana cards for those
				// three cells. Which definition each cell gets is decided by
				// SpawnManaCardSpellEffect.
				return new SpawnManaCardSpellEffect(replacementManaDefinitions, coordinates.Count, spawnSource, coordinates);
			}

			return new EmptySpellEffect();
		}
	}
}
