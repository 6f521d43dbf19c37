/*
 * Answers spell lookups against one SpellDatabase and builds randomized bot decks. GetBotDeck
 * starts from a bot's fixed deck and swaps in spells from randomly kept deck options, but only
 * ones unlocked in the player's current area and within the bot's skill Elo. It then gives each
 * card a power level from BotDefintionService. The player and GameDatabase come from the global
 * context, not from the injected database. GetFilteredSpellList collects spells from arrays and
 * spell trees and narrows them by mana type and category.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.DeckBuilding.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using GameUtilities.Communication.Registries;
using Registries = GameUtilities.Communication.Registries;
using Assets._SuperSpellSaga.Scripts.GameData.Bots;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Tools;
using GameUtilities.Communication.Services.api;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Services
{
	public class SpellDatabaseService : IService
	{
		#region Private API
		private readonly SpellDatabase spellDatabase;

		public SpellDatabaseService(SpellDatabase spellDatabase)
		{
			this.spellDatabase = spellDatabase;
		}
		#endregion

		public SpellDefinition GetSpell(ObscuredInt id)
		{
			return spellDatabase.GetSpell(id);
		}

		/// <summary>
		/// Lazy: ids are produced only as the caller enumerates, one per card in deck order.
		/// </summary>
		public IEnumerable<ObscuredInt> GetIds(ISpellCardDeck deck)
		{
			foreach (ISpellCard card in deck)
			{
				yield return card.SpellDefinition.Id;
			}
		}
		public IEnumerable<ObscuredInt> GetIds(IEnumerable<SpellDefinition> spells)
		{
			foreach (SpellDefinition spell in spells)
			{
				yield return spell.Id;
			}
		}
		/// <summary>
		/// Lazy; ids that the database does not resolve come back null and are skipped, so the
		/// result can be shorter than the input.
		/// </summary>
		public IEnumerable<SpellDefinition> GetSpells(IEnumerable<ObscuredInt> spellIds)
		{
			foreach(ObscuredInt id in spellIds)
			{
				SpellDefinition spell = spellDatabase.GetSpell(id);

				if(spell != null)
				{
					yield return spell;
				}
			}
		}

		public ISpellCardDeck GetBotDeck(BotDefinition bot, ObscuredInt botPowerElo, ObscuredInt botSkillElo, float randomnessFactor = 1f)
		{
			User player = Registries.impl.GlobalContext.GetModel<IGameState>().User;

			// Falls back to FirstArea when the player's area id has no definition.
			AreaDefinition currentArena = Registries.impl.GlobalContext.GetModel<GameDatabaseModel>().Database.GetAreaDefinition(player.AreaDefinitionId.Value);

			if(currentArena == null)
			{
				currentArena = Registries.impl.GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea;
			}

			var database = Registries.impl.GlobalContext.GetModel<GameDatabaseModel>().Database;

			List<int> deckSpells = new List<int>();

			foreach (SpellDefinition spell in bot.Deck)
			{
				deckSpells.Add(spell.Id);
			}

			if (bot.DeckOptions != null)
			{
				List<BotDeckOptionsDefinition.DeckOption> options = new List<BotDeckOptionsDefinition.DeckOption>(bot.DeckOptions.DeckOptions);

				// The int overload excludes the max, so 0 to 8 options are kept; with 5 options
				// and a roll of 3, two random options are removed.
				int totalOptions = Random.Range(0, 9);

				while (options.Count > totalOptions)
				{
					options.RemoveAt(Random.Range(0, options.Count));
				}

				foreach (BotDeckOptionsDefinition.DeckOption option in options)
				{
					List<SpellDefinition> currentSpellOptions = new List<SpellDefinition>(option.spells);
					
					bool spellChanged = false;
					// Draws candidates without replacement until one swap succeeds or the
					// candidates run out; the body runs at least once, so each option needs at
					// least one spell entry.
					do
					{
						int index = Random.Range(0, currentSpellOptions.Count);
						SpellDefinition selectedSpellOption = currentSpellOptions[index];
						currentSpellOptions.RemoveAt(index);

						// A candidate qualifies only if it is not null, not already in the deck,
						// unlocked in the area's spell tree range, and has an Elo at or below the
						// bot's skill Elo.
						if (selectedSpellOption != null && !deckSpells.Contains(selectedSpellOption.Id) &&
							IsSpellAvailableInArea(bot, currentArena, selectedSpellOption) && BotDefinition.GetSpellElo(bot, selectedSpellOption) <= (int)botSkillElo)
						{
							// Shuffling first makes the replaced spell a random one among those
							// matching category, and also mana type unless IgnoreManaTypes is set.
							// The new id is appended, so the deck size stays the same.
							Shuffle(deckSpells);
							for (int index2 = 0; index2 < deckSpells.Count; index2++)
							{
								SpellDefinition currentSpell = database.SpellDatabase.GetSpell(deckSpells[index2]);
								if (currentSpell.Category.Id == selectedSpellOption.Category.Id && (option.IgnoreManaTypes || currentSpell.ManaType == selectedSpellOption.ManaType))
								{
									deckSpells.RemoveAt(index2);
									deckSpells.Add(selectedSpellOption.Id);
									spellChanged = true;
									break;
								}
							}
						}

					} while (spellChanged == false && currentSpellOptions.Count > 0);
				}

			}


			SpellCardDeck botDeck = new SpellCardDeck();

			// One deckStrength object is passed for every card, so all GetPowerLevelByElo calls
			// share it; randomness is scaled by a quarter, e.g. 1 becomes 0.25.
			FloatObject deckStrength = new FloatObject(0);
			foreach (int spell in deckSpells)
			{
				ObscuredInt powerLevel = Registries.impl.GlobalContext.GetService<BotDefintionService>().GetPowerLevelByElo(botPowerElo, deckStrength, randomnessFactor * 0.25f, true);
				SpellDefinition currentSpell = database.SpellDatabase.GetSpell(spell);

				botDeck.Add(new SimpleSpellCard(powerLevel, currentSpell));
			}

			return botDeck;
		}

		private static bool IsSpellAvailableInArea(BotDefinition bot, AreaDefinition currentArena, SpellDefinition selectedSpellOption)
		{
			ObscuredInt unlockLevel = bot.BotCharacter.SpellTree.GetSpellUnlockLevel(selectedSpellOption);

			// A negative unlock level means the spell is not in the bot's tree. Otherwise it must
			// unlock at or below the area's level, e.g. 3 passes where SpellUnlockLevel is 5.
			return unlockLevel >= 0 && unlockLevel <= currentArena.SpellUnlockLevel;
		}

		private static void Shuffle<T>(List<T> list)
		{
			ListTools.Shuffle(list);
		}

		/// <summary>
		/// Returns the first category whose level matches, or null when none does.
		/// </summary>
		public SpellCategoryDefinition GetSpellCategory(ObscuredInt level)
		{
			foreach (SpellCategoryDefinition category in spellDatabase.SpellCategories)
			{
				if (category.Level == level)
				{
					return category;
				}
			}

			return null;
		}

		public List<SpellDefinition> GetFilteredSpellList(SpellDefinition[] sourceSpells, SpellTreeDefinition[] sourceSpellTrees, ManaDefinition manaFilter, SpellCategoryDefinition[] categoryFilter = null, EEffectMetaInformation[] metaFilter = null)
		{
			List<SpellDefinition> list = new List<SpellDefinition>();

			if (sourceSpells != null && sourceSpells.Length > 0)
			{
				list.AddRange(sourceSpells);
			}

			if (sourceSpellTrees != null)
			{
				// Tree spells are appended after sourceSpells, and duplicates are kept.
				foreach (SpellTreeDefinition spellTree in sourceSpellTrees)
				{
					foreach (SpellTreeSpell treeSpell in spellTree.Spells)
					{
						list.Add(treeSpell.Spell);
					}
				}
			}

			// Both filters walk backwards so RemoveAt never shifts unvisited entries. A null
			// manaFilter keeps every mana type, and a null or empty categoryFilter keeps every
			// category.
			if (manaFilter != null)
			{
				int i = list.Count;
				while (i-- > 0)
				{
					if (list[i].ManaType.Id != manaFilter.Id)
					{
						list.RemoveAt(i);
					}
				}
			}

			if (categoryFilter != null && categoryFilter.Length > 0)
			{
				int i = list.Count;
				while (i-- > 0)
				{
					if (!IsAllowedCategory(list[i].Category, categoryFilter))
					{
						list.RemoveAt(i);
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Matches by Id, not by reference.
		/// </summary>
		private bool IsAllowedCategory(SpellCategoryDefinition category, SpellCategoryDefinition[] categoryFilter)
		{
			foreach (SpellCategoryDefinition allowedCategory in categoryFilter)
			{
				if (allowedCategory.Id == category.Id)
				{
					return true;
				}
			}

			return false;
		}
	}
}
