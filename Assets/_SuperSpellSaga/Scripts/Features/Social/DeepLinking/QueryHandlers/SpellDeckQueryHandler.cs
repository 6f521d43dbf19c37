/*
 * Encodes a hero and spell deck into share-link parameters and decodes them back into a
 * SharedSpellDeck shown through a menu action. Spells travel as alternating id and level values
 * joined by '-'. Handle schedules the menu action even when decoding fails, passing a hero id of
 * -1 and/or a null deck, so the receiving menu must cope with those values.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.DeckBuilding.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.VOs;
using Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.QueryHandlers
{
	public class SpellDeckQueryHandler : QueryHandler
	{
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SpellDeckQueryHandler));

		/// <summary>
		/// Separates both ids from levels and one card from the next, so neither value may contain
		/// '-'.
		/// </summary>
		private const char spellSeparator = '-';

		/// <summary>
		/// Private, unlike the other handlers' parameter classes, so only this type builds and
		/// reads these names.
		/// </summary>
		private static class Parameters
		{
			public const string HeroDefinitionId = "hero";
			public const string SpellIdList = "spells";
			public const string Player = "player";
		}

		public static ShareRequest CreateRequest(CharacterDefinition hero, IEnumerable<ISpellCard> deck)
		{
			// The local player's name goes into both the message text and the "player" parameter,
			// so the recipient sees who shared the deck.
			string locPlayerName = GlobalContext.GetModel<IGameState>().PlayerName;

			var request = new ShareRequest();
			request.RequestKey = ShareKeys.ShareSpellDeck;
			request.Subject = new LocalizedText("share_spellDeck_subject");
			request.Message = new LocalizedText("share_spellDeck_text", new LocalizedText(hero.Details.CharacterName), locPlayerName);

			request.SetParameter(Parameters.Player, locPlayerName);
			request.SetParameter(Parameters.HeroDefinitionId, hero.Id.ToString());

			// The deck is copied into a pooled list first so its count is known before sizing the
			// array.
			var spells = ListPool<ISpellCard>.Get();
			spells.AddRange(deck);
			// Two slots per card, id then level.
			var spellsArray = new string[spells.Count * 2];
			int index = 0;

			for (int i = 0; i < spells.Count; i++)
			{
				var spell = spells[i];
				spellsArray[index++] = spell.SpellDefinition.Id.ToString();
				spellsArray[index++] = spell.Level.ToString();
			}

			// For example, card id 12 at level 3 and card id 40 at level 1 give "12-3-40-1".
			request.SetParameter(Parameters.SpellIdList, string.Join(spellSeparator.ToString(), spellsArray));

			return request;
		}

		public override void HandleAtRuntime(Query query)
		{
			Handle(query);
		}

		public override void HandleAtStart(Query query, GameLoadParameters parameters)
		{
			Handle(query);
		}
		
		private void Handle(Query query)
		{
			string playerName = query.GetParameter(Parameters.Player);
			string heroIdString = query.GetParameter(Parameters.HeroDefinitionId);
			string spellIdList = query.GetParameter(Parameters.SpellIdList);

			// -1 marks an unknown hero for the menu action.
			int heroID = -1;
			SpellCardDeck deck = null;

			if (ValidateParameters(heroIdString, spellIdList))
			{
				if (!int.TryParse(heroIdString, out heroID))
				{
					LOGGER.LogInfo("Invalid hero id '{0}'.", heroIdString);
					// TryParse leaves 0 on failure, so the value is reset to keep the -1 marker.
					heroID = -1;
				}
				if (!ParseDeck(spellIdList, out deck))
				{
					LOGGER.LogInfo("Invalid spell deck.");
					deck = null;
				}
			}
			else
			{
				LOGGER.LogWarning("Share SpellDeck - Invalid parameters: HeroId = {0}, SpellIds = {1}!", heroIdString, spellIdList);
			}

			LOGGER.LogInfo("SpellDeck Menu action scheduled.");
			// playerName is not part of the validation, so it can be null here.
			var spellDeck = new SharedSpellDeck(playerName: playerName, cards: deck, heroDefinitionId: heroID);
			MenuActionService menuActionService = GlobalContext.GetService<MenuActionService>();
			menuActionService.ScheduleAction(new ShowSpellDeckMenuAction(spellDeck));
		}
		
		private bool ParseDeck(string spellListString, out SpellCardDeck deck)
		{
			// "12-3-40-1" splits into four parts, read below as the pairs (12,3) and (40,1).
			string[] parts = spellListString.Split(spellSeparator);
			var spellDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database.SpellDatabase;

			deck = new SpellCardDeck();

			for (int i = 0; i < parts.Length; i++)
			{
				int id;
				int level;
				// The i++ inside the condition plus the loop's own i++ advance two parts per card.
				// For "12-3-40", the pair check at i=2 fails because 3 < 3 is false, and the whole
				// deck is rejected, not just the last card. Short-circuiting skips the inner i++
				// when the pair check fails.
				if (i + 1 < parts.Length && int.TryParse(parts[i++], out id) && int.TryParse(parts[i], out level))
				{
					var spellDefinition = spellDatabase.GetSpell(id);
					// Levels are clamped down to the category's maximum; for example, level 99
					// with a maximum of 10 becomes 10.
					level = Mathf.Min(level, spellDefinition.Category.GetMaxSpellLevel());
					var spell = new SimpleSpellCard(level, spellDefinition);
					deck.Add(spell);
				}
				else
				{
					// Any malformed pair discards the cards already added, so the result is all or
					// nothing.
					deck = null;
					return false;
				}
			}

			return true;
		}
	}
}
