namespace GameUtilities.ModifierAPI.api
{
	/// <summary>
	/// A base value whose read value is the base value passed through its modifier.
	/// </summary>
	public interface IModifiableValue<T> : IValue<T>
	{
		T BaseValue { get; }
		ICompositeModifier<T> Modifier { get; }
		void ResetModifiers();
	}
}
