/*
 * Caps the deck's total card count: with a maximum of 3, a deck of 3 passes IsFullfilled but
 * AllowsCard refuses a fourth card.
 */
using UtilityTester.CardDeckSystem.api;

namespace UtilityTester.CardDeckSystem.DeckRules {
    public class GMaximalCardCountRule<T> : IGDeckRule<T> where T : ICard {
        public int MaximalCardCount { get; private set; }

        public GMaximalCardCountRule(int maximalCardCount) {
            MaximalCardCount = maximalCardCount;
        }

        public bool AllowsCard(IGCardDeck<T> deck, T card) {
            return deck.CardCount < MaximalCardCount;
        }

        public bool IsFullfilled(IGCardDeck<T> deck) {
            return deck.CardCount <= MaximalCardCount;
        }
    }
}
