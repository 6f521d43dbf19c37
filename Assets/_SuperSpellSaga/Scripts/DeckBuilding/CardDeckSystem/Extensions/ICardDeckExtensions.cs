using UtilityTester.CardDeckSystem.api;

namespace DeckBuilding.CardDeckSystem.Extensions {
    public static class ICardDeckExtensions {
        /// <summary>
        /// Calculates the ratio the card has in the deck.
        /// E.g.: The deck contains of 5 cards and this is the second time the given card is present in the deck, 
        /// then the result is 2 / 5 = 0.4
        /// </summary>
        /// <typeparam name="TCard">Card type</typeparam>
        /// <param name="card">The card that should be checked for.</param>
        /// <returns>The ratio the card has in the deck (cardTypeCount / totalCardCount)</returns>
        public static float GetCardRatio<TCard>(this ICardDeck<TCard> deck, TCard card) {
            // An empty deck returns 0 instead of dividing by zero. Example: 2 copies in a 5-card
            // deck give 2 / 5 = 0.4.
            if (deck.Count > 0) {
                return ((float) deck.GetCardCount(card)) / deck.Count;
            }
            return 0;
        }
    }
}
