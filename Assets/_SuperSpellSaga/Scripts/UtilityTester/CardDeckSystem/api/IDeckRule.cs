namespace UtilityTester.CardDeckSystem.api
{
	/// <summary>
	/// A rule a deck must keep.
	/// </summary>
	public interface IDeckRule<TCard>
	{
		/// <summary>
		/// Whether the card may be added to the deck.
		/// </summary>
		bool AllowsCard(ICardDeck<TCard> deck, TCard card);

		/// <summary>
		/// Whether the deck keeps the rule as it is.
		/// </summary>
		bool IsFullfilled(ICardDeck<TCard> deck);
	}
}
