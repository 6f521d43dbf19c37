/*
 * Limits how many copies of any one card a deck may hold, for decks of any card type.
 */
using UtilityTester.CardDeckSystem.api;

namespace UtilityTester.CardDeckSystem.DeckRules {
    public class MaximalCardTypeCountRule<TCard> : IDeckRule<TCard> {
        public int MaximalCardCount { get; private set; }

        public MaximalCardTypeCountRule(int maximalCardCount) {
            MaximalCardCount = maximalCardCount;
        }

        public bool AllowsCard(ICardDeck<TCard> deck, TCard card) {
            return deck.GetCardCount(card) < MaximalCardCount;
        }

        public bool IsFullfilled(ICardDeck<TCard> deck) {
            // Each copy is checked again, so the scan makes one GetCardCount call per card; any
            // count above the limit fails.
            foreach (var card in deck) {
                if(deck.GetCardCount(card) > MaximalCardCount) {
                    return false;
                }
            }
            return true;
        }
    }
}
