namespace UtilityTester.CardDeckSystem.api
{
	/// <summary>
	/// A rule a deck of one card type must keep.
	/// </summary>
	public interface IGDeckRule<T> where T : ICard
	{
		/// <summary>
		/// Whether the card may be added to the deck.
		/// </summary>
		bool AllowsCard(IGCardDeck<T> deck, T card);

		/// <summary>
		/// Whether the deck keeps the rule as it is.
		/// </summary>
		bool IsFullfilled(IGCardDeck<T> deck);
	}
}
