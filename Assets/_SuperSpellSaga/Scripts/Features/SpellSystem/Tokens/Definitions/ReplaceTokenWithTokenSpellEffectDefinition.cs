/*
 * Builds a spell effect that destroys selected token types on the grid and spawns targetToken in
 * each cell that was cleared. GetEffect limits the selection to sourceTokens, randomises it and
 * caps it at count, then passes it to DestroyGridEntriesSpellEffect. CreateReplacementSpellEffect
 * maps the destruction result to one spawn per destroyed entry, and the spawns run as a
 * SpellEffectSequence.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "SpellEffect_ReplaceManaWithToken", menuName = "SuperSpellSaga/Spells/Effects/Replace/Token -> Token")]
	public class ReplaceTokenWithTokenSpellEffectDefinition : ASpellEffectDefinition
	{
		[SerializeField] private    ManaDefinition          manaType;
		/// <summary>
		/// Public as well as serialized, so other code can read or replace these tokens directly.
		/// The array is passed to TokenGridEntrySelector, which restricts the candidates.
		/// </summary>
		[SerializeField] public     TokenDefinition[]       sourceTokens;
		[SerializeField] public     TokenDefinition         targetToken;
		[SerializeField] private    EDestructionSources     destructionSource;
		[SerializeField] private    ESpawnSources           spawnSource;
		/// <summary>
		/// Has no initializer, so it starts at 0 on a new asset.
		/// </summary>
		[SerializeField] private    ObscuredInt             count;

		public override ISpellEffect GetEffect()
		{
			// Built the same way as the Token to Mana variant, except that TokenGridEntrySelector
			// receives sourceTokens instead of no arguments.
			return new OnSpellEffectSuccessfullSpellEffect(new DestroyGridEntriesSpellEffect(new MaximalAmountGridEntrySelectorDecorator(
				new RandomizedGridEntrySelectorDectorator(
					new TokenGridEntrySelector(sourceTokens)), count), manaType, destructionSource), CreateReplacementSpellEffect);
		}

		private ISpellEffect CreateReplacementSpellEffect(ISpellEffectResult spellEffectResult)
		{
			List<ISpellEffect> actions = new List<ISpellEffect>();
			// Any other result type leaves actions empty, so an empty sequence is returned rather
			// than null.
			if (spellEffectResult is DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult result)
			{
				foreach (DestroyedGridEntryVo resultDestroyeGridEntry in result.DestroyeGridEntries)
				{
					// One spawn of amount 1 per destroyed entry, with no type check. For example,
					// two destroyed tokens at (1,1) and (5,0) give two targetToken spawns at
					// exactly those coordinates.
					actions.Add(new SpawnTokenSpellEffect(spawnSource, targetToken, 1, resultDestroyeGridEntry.Coordinate));
				}
			}

			return new SpellEffectSequence(actions.ToArray());
		}
	}
}
