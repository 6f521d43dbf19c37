/*
 * Builds a spell effect that destroys mana entries on the grid and puts tokens in their place.
 * GetEffect chains selectors into a DestroyGridEntriesSpellEffect. It wraps that effect with
 * CreateReplacementSpellEffect, which receives the destruction result and turns each destroyed
 * entry into a spawn of the token whose mana type matches. Both steps read the same tokens array,
 * so the set of mana types that can be destroyed and the set that can be replaced always agree.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Filters;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "SpellEffect_ReplaceManaWithToken", menuName = "SuperSpellSaga/Spells/Effects/Replace/Mana -> Token")]
	public class ReplaceManaWithTokenSpellEffectDefinition : ASpellEffectDefinition
	{
		/// <summary>
		/// Each token's ManaType serves two purposes: it selects which mana entries may be
		/// destroyed and which token replaces them. An entry with a null ManaType throws in
		/// GetEffect.
		/// </summary>
		[SerializeField] private TokenDefinition[] tokens;
		[SerializeField] private ManaDefinition manaType;
		/// <summary>
		/// Maximum number of entries handed to the destroy step; defaults to 1.
		/// </summary>
		[SerializeField] private ObscuredInt count = 1;
		[SerializeField] private EDestructionSources destructionSource;
		[SerializeField] private ESpawnSources spawnSource;

		public override ISpellEffect GetEffect()
		{
			// Collects the tokens' mana types for ManaTypeGridEntryFilter, so only mana entries of
			// those types can be chosen. Duplicates are kept as they are.
			List<ManaDefinition> manaDefinitions = new List<ManaDefinition>();

			foreach (TokenDefinition token in tokens)
			{
				manaDefinitions.Add(token.ManaType);
			}

			// The selector chain runs from the inside out: ManaGridEntrySelector supplies the mana
			// entries, ManaTypeGridEntryFilter narrows them, and the randomizing and
			// maximal-amount decorators apply count. CreateReplacementSpellEffect is passed as the
			// callback that builds the follow-up effect from the destruction result.
			return new OnSpellEffectSuccessfullSpellEffect(new DestroyGridEntriesSpellEffect(new MaximalAmountGridEntrySelectorDecorator(
				new RandomizedGridEntrySelectorDectorator(
					new FilteredGridEntrySelectorDecorator(
						new ManaGridEntrySelector(),
						new ManaTypeGridEntryFilter(
							manaDefinitions.ToArray()))), count), manaType, destructionSource), CreateReplacementSpellEffect);
		}

		private ISpellEffect CreateReplacementSpellEffect(ISpellEffectResult spellEffectResult)
		{
			List<ISpellEffect> actions = new List<ISpellEffect>();
			// Any other result type skips the loop and yields an empty SpellEffectSequence.
			if (spellEffectResult is DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult result)
			{
				foreach (DestroyedGridEntryVo vo in result.DestroyeGridEntries)
				{
					foreach (TokenDefinition token in tokens)
					{
						// Matches by mana type Id, and every matching token adds its own spawn.
						// For example, tokens A (fire) and B (water) with entries destroyed at
						// (1,2) fire and (3,4) water give A at (1,2) and B at (3,4). Two fire
						// tokens would give two spawns at (1,2).
						if (token.ManaType.Id == vo.Attachment.ManaType.Id)
						{
							actions.Add(new SpawnTokenSpellEffect(spawnSource, token, 1, vo.Coordinate));
						}
					}
				}
			}

			return new SpellEffectSequence(actions.ToArray());
		}
	}
}
