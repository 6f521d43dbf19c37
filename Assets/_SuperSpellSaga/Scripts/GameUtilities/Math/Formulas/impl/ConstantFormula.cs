/*
 * Formula whose Solve ignores x and returns the stored Y, for example 4 for any input.
 */
using GameUtilities.Math.api;

namespace GameUtilities.Math.Formulas.impl
{
	public class ConstantFormula : IFormula
	{
		public double Y;

		public ConstantFormula(double y)
		{
			Y = y;
		}

		public double Solve(double x)
		{
			return Y;
		}
	}
}
