/*
 * Demands at least a minimum number of cards; it never blocks adding a card and only judges the
 * finished deck, so a deck below the minimum fails IsFullfilled.
 */
using UtilityTester.CardDeckSystem.api;

namespace UtilityTester.CardDeckSystem.DeckRules {
    public class GMinimalCardCountRule<T> : IGDeckRule<T> where T : ICard {
        public int MinimalCardCount { get; private set; }

        public GMinimalCardCountRule(int minimalCardCount) {
            MinimalCardCount = minimalCardCount;
        }

        public bool AllowsCard(IGCardDeck<T> deck, T card) {
            return true;
        }

        public bool IsFullfilled(IGCardDeck<T> deck) {
            return deck.CardCount >= MinimalCardCount;
        }
    }
}
