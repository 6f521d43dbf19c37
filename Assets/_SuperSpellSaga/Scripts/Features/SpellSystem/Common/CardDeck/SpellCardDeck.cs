/*
 * Deck of spell cards that adds nothing to the generic card deck: its constructors pass straight
 * to the base to build an empty deck, a copy of another deck, or a deck from cards.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using UtilityTester.CardDeckSystem.api;
using UtilityTester.CardDeckSystem.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck
{
    public class SpellCardDeck : CardDeck<ISpellCard>, ISpellCardDeck
    {
        public SpellCardDeck()
        {
        }

        public SpellCardDeck(ICardDeck<ISpellCard> otherDeck) : base(otherDeck)
        {
        }

        public SpellCardDeck(IEnumerable<ISpellCard> cards) : base(cards)
        {
        }
    }
}
