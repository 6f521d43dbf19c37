namespace GameUtilities.ModifierAPI.api
{
	/// <summary>
	/// A readable value; implementations may compute it on every read.
	/// </summary>
	public interface IValue<T>
	{
		T Value { get; }
	}
}
