namespace GameUtilities.Math.api
{
	/// <summary>
	/// A function y = f(x).
	/// </summary>
	public interface IFormula
	{
		double Solve(double x);
	}
}
