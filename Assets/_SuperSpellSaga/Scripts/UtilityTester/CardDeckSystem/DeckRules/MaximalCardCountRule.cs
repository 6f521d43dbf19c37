/*
 * Caps the deck's total Count for any card type: with a maximum of 3, a deck of 3 passes
 * IsFullfilled but AllowsCard refuses a fourth.
 */
using UtilityTester.CardDeckSystem.api;

namespace UtilityTester.CardDeckSystem.DeckRules {
    public class MaximalCardCountRule<TCard> : IDeckRule<TCard> {
        public int MaximalCardCount { get; private set; }

        public MaximalCardCountRule(int maximalCardCount) {
            MaximalCardCount = maximalCardCount;
        }

        public bool AllowsCard(ICardDeck<TCard> deck, TCard card) {
            return deck.Count < MaximalCardCount;
        }

        public bool IsFullfilled(ICardDeck<TCard> deck) {
            return deck.Count <= MaximalCardCount;
        }
    }
}
