using System.Collections.Generic;

namespace UtilityTester.CardDeckSystem.api
{
	/// <summary>
	/// A deck of cards; the same card may be in it more than once.
	/// </summary>
	public interface ICardDeck<TCard> : IEnumerable<TCard>
	{
		/// <summary>
		/// Number of cards, copies included.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Number of copies of the card in the deck.
		/// </summary>
		int GetCardCount(TCard card);

		/// <summary>
		/// Adds the deck's cards to the end of the list; the list is not cleared first.
		/// </summary>
		void GetCards(List<TCard> cards);
	}
}
