/*
 * Straight-line formula A·x + B; with A = 2 and B = 1, Solve(3) gives 7.
 */
using GameUtilities.Math.api;

namespace GameUtilities.Math.Formulas.impl
{
	public class LinearFormular : IFormula
	{
		public double A;
		public double B;

		public LinearFormular(double a, double b)
		{
			A = a;
			B = b;
		}

		public double Solve(double x)
		{
			return A * x + B;
		}
	}
}
