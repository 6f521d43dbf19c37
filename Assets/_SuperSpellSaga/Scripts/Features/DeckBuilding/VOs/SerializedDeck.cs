/*
 * Serializable list of spell definitions. ToCardDeck turns it into a new SpellCardDeck holding one
 * SimpleSpellCard per entry, in list order, each built with the value 1, so a repeated definition
 * becomes separate cards.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using GameUtilities.Communication.VOs.api;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.DeckBuilding.VOs {
	[Serializable]
	public class SerializedDeck {
		[SerializeField]
		private List<SpellDefinition> Scrolls;

		public ISpellCardDeck ToCardDeck() {
			var cardDeck = new SpellCardDeck();
			foreach (var spell in this.Scrolls) {
				cardDeck.Add(new SimpleSpellCard((ObscuredInt) 1, spell));
			}
			return cardDeck;
		}
	}
}
