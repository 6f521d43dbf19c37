/*
 * Limits how many copies of one card a deck may hold, counting copies with the deck's
 * GetCardCount.
 */
using UtilityTester.CardDeckSystem.api;

namespace UtilityTester.CardDeckSystem.DeckRules {
    public class GMaximalCardTypeCountRule<T> : IGDeckRule<T> where T : ICard {
        public int MaximalCardCount { get; private set; }

        public GMaximalCardTypeCountRule(int maximalCardCount) {
            MaximalCardCount = maximalCardCount;
        }

        public bool AllowsCard(IGCardDeck<T> deck, T card) {
            // Strict comparison, since the card being added is not counted yet: with a limit of 2,
            // two held copies refuse a third.
            return deck.GetCardCount(card) < MaximalCardCount;
        }

        public bool IsFullfilled(IGCardDeck<T> deck) {
            foreach (var card in deck) {
                if(deck.GetCardCount(card) > MaximalCardCount) {
                    return false;
                }
            }
            return true;
        }
    }
}
