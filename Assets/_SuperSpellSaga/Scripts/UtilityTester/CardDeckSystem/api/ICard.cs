namespace UtilityTester.CardDeckSystem.api
{
	/// <summary>
	/// Marks a type as a card that decks can hold.
	/// </summary>
	public interface ICard
	{
	}
}
