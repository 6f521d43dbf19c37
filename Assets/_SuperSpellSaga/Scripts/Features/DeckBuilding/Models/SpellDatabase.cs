/*
 * Serializable store of spell, mana, token and spell-category definitions, filled through the
 * Inspector or through Set. Lookups by id scan their collection in order and return the first
 * match, or null when nothing matches. The list getters return the stored lists themselves, so a
 * caller's edits change the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Funcs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs.Trigger;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.DeckBuilding.Models {
	[Serializable]
	public class SpellDatabase {
		
		[SerializeField]
		private SpellDefinition[] spells;
		
		[SerializeField]
		private List<ManaDefinition> manaDefinitions;
		
		[SerializeField]
		private List<TokenDefinition> tokens;

		[SerializeField]
		private List<SpellCategoryDefinition> spellCategories;

		public IEnumerable<SpellDefinition> GetSpells() {
			return spells;
		}
		
		public SpellDefinition GetSpell(long id) {
			foreach (var spell in spells) {
				if (spell.Id == id) {
					return spell;
				}
			}

			return null;
		}

		public ManaDefinition GetMana(long id) {
			foreach (var manaType in manaDefinitions) {
				if (manaType.Id == id) {
					return manaType;
				}
			}
			
			return null;
		}
		
		public TokenDefinition GetToken(long id) {
			foreach (var token in tokens) {
				if (token.Id == id) {
					return token;
				}
			}
			
			return null;
		}

		public List<ManaDefinition> GetManaTypes() {
			return manaDefinitions;
		}

		public List<TokenDefinition> GetTokens() {
			return tokens;
		}

		public List<SpellCategoryDefinition> SpellCategories => spellCategories;

		/// <summary>
		/// True when the category's level equals the level of the last entry in spellCategories, so
		/// that list must end with the highest level; an empty list makes the index -1 and throws.
		/// </summary>
		public bool IsHighestCategory(SpellCategoryDefinition category) {
			return category.Level == spellCategories[spellCategories.Count-1].Level;
		}

		public void Set(List<SpellDefinition> spellDefinitions, List<ManaDefinition> manaTypes, List<TokenDefinition> tokens) {
			// Spells are copied into a new array, while the mana and token lists are stored as
			// given and the categories stay unchanged.
			spells = spellDefinitions.ToArray();
			manaDefinitions = manaTypes;
			this.tokens = tokens;
		}

		private int highestCategoryLevel = -1;
	}
}
