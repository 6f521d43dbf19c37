namespace GameUtilities.ModifierAPI.api
{
	/// <summary>
	/// A modifier built of child modifiers that are applied in order.
	/// </summary>
	public interface ICompositeModifier<T> : IModifier<T>
	{
		void Add(IModifier<T> modifier);
		bool Remove(IModifier<T> modifier);
		void Clear();
	}
}
