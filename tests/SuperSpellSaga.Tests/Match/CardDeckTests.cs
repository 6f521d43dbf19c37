/*
 * Builds small CardDeck instances of ExampleCard and reads them back: copies are matched by
 * equality, GetCards fills a list the caller owns, a deck built from another deck is separate from
 * it, and MaximalCardTypeCountRule checks copies against its limit. Every fact builds its own
 * deck, so none depends on another.
 */
using System.Collections.Generic;
using DeckBuilding.CardDeckSystem.Extensions;
using UtilityTester.CardDeckSystem.Cards;
using UtilityTester.CardDeckSystem.DeckRules;
using UtilityTester.CardDeckSystem.impl;
using Xunit;

namespace SuperSpellSaga.Tests.Match
{
    /// <summary>
    /// Card decks: copies of a card, reading the cards out, and the deck rules on copies.
    /// </summary>
    public class CardDeckTests
    {
        [Fact]
        public void CopiesOfACardAreCountedByEquality()
        {
            // The cards are ids 1, 2, 1 as separate instances and are queried with new ones, so a
            // count of 2 shows matching by equality. The ratio is 2 of 3 cards, about 0.667,
            // checked to three decimal places.
            var deck = new CardDeck<ExampleCard>(new[] { new ExampleCard(1), new ExampleCard(2), new ExampleCard(1) });

            Assert.Equal(3, deck.Count);
            Assert.Equal(2, deck.GetCardCount(new ExampleCard(1)));
            Assert.Equal(0, deck.GetCardCount(new ExampleCard(3)));
            Assert.Equal(2f / 3f, deck.GetCardRatio(new ExampleCard(1)), 3);
        }

        [Fact]
        public void GetCardsAppendsToTheListWithoutClearingIt()
        {
            var deck = new CardDeck<ExampleCard>();
            deck.Add(new ExampleCard(7));
            var cards = new List<ExampleCard> { new ExampleCard(9) };

            deck.GetCards(cards);

            // The list keeps its own 9 first, and the deck's 7 follows it.
            Assert.Equal(new long[] { 9, 7 }, cards.ConvertAll(c => c.Id));
        }

        [Fact]
        public void ADeckCopiedFromAnotherDoesNotFollowItsChanges()
        {
            var original = new CardDeck<ExampleCard>();
            original.Add(new ExampleCard(1));

            var copy = new CardDeck<ExampleCard>(original);
            original.Add(new ExampleCard(2));

            Assert.Equal(1, copy.Count);
            Assert.Equal(2, original.Count);
        }

        [Fact]
        public void TheTypeCountRuleRefusesACopyBeyondTheLimit()
        {
            // With a limit of 2, one copy lets a second be added, and two copies refuse a third.
            // Add bypasses the rule, so three copies leave the deck unfulfilled.
            var rule = new MaximalCardTypeCountRule<ExampleCard>(2);
            var deck = new CardDeck<ExampleCard>(new[] { new ExampleCard(1) });

            Assert.True(rule.AllowsCard(deck, new ExampleCard(1)));
            deck.Add(new ExampleCard(1));
            Assert.False(rule.AllowsCard(deck, new ExampleCard(1)));
            Assert.True(rule.IsFullfilled(deck));

            deck.Add(new ExampleCard(1));
            Assert.False(rule.IsFullfilled(deck));
        }
    }
}
