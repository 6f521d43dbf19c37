using System.Collections;
using System.Collections.Generic;
using UtilityTester.CardDeckSystem.api;

namespace UtilityTester.CardDeckSystem.impl
{
	/// <summary>
	/// A deck kept as a list of cards in the order they were added.
	/// </summary>
	public class CardDeck<TCard> : ICardDeck<TCard>
	{
		public List<TCard> Cards { get; private set; }

		public int Count
		{
			get { return Cards.Count; }
		}

		public CardDeck()
		{
			Cards = new List<TCard>();
		}

		/// <summary>
		/// A new deck holding the other deck's cards; later changes to either do not show in the
		/// other.
		/// </summary>
		public CardDeck(ICardDeck<TCard> otherDeck) : this((IEnumerable<TCard>) otherDeck)
		{
		}

		public CardDeck(IEnumerable<TCard> cards)
		{
			Cards = new List<TCard>(cards);
		}

		public void Add(TCard card)
		{
			Cards.Add(card);
		}

		public int GetCardCount(TCard card)
		{
			EqualityComparer<TCard> comparer = EqualityComparer<TCard>.Default;
			int count = 0;
			foreach (TCard c in Cards)
			{
				if (comparer.Equals(c, card))
				{
					count++;
				}
			}

			return count;
		}

		public void GetCards(List<TCard> cards)
		{
			cards.AddRange(Cards);
		}

		public IEnumerator<TCard> GetEnumerator()
		{
			return Cards.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
