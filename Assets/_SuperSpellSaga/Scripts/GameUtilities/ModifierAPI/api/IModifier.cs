namespace GameUtilities.ModifierAPI.api
{
	/// <summary>
	/// Maps an input value to a modified one.
	/// </summary>
	public interface IModifier<T>
	{
		T Modify(T value);
	}
}
