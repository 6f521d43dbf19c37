using System.Collections.Generic;

namespace UtilityTester.CardDeckSystem.api
{
	/// <summary>
	/// A deck of cards of one card type.
	/// </summary>
	public interface IGCardDeck<T> : IEnumerable<T> where T : ICard
	{
		/// <summary>
		/// Number of cards, copies included.
		/// </summary>
		int CardCount { get; }

		/// <summary>
		/// Number of copies of the card in the deck.
		/// </summary>
		int GetCardCount(T card);
	}
}
