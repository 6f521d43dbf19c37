using UtilityTester.CardDeckSystem.api;

namespace UtilityTester.CardDeckSystem.impl {
    /// <summary>
    /// A deck rule that only applies to a specific type of card.
    /// </summary>
    /// <typeparam name="T">The type of the card this rule applies to.</typeparam>
    public abstract class AGenericDeckRule<T, TCard> : IDeckRule<TCard> where T: TCard {
        private readonly bool allowsCardIfOtherType;

        protected AGenericDeckRule(bool allowsCardIfOtherType) {
            this.allowsCardIfOtherType = allowsCardIfOtherType;
        }

        /// <summary>
        /// Cards of type T go to the typed overload. For any other card the constructor flag alone
        /// decides, while IsFullfilled still sees the whole deck.
        /// </summary>
        public bool AllowsCard(ICardDeck<TCard> deck, TCard card) {
            if (card is T) {
                return AllowsCard(deck, (T) card);
            }
            return allowsCardIfOtherType;
        }

        protected abstract bool AllowsCard(ICardDeck<TCard> deck, T card);

        public abstract bool IsFullfilled(ICardDeck<TCard> deck);
    }
}
