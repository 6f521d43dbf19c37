/*
 * Lets any IFormula act as a modifier for double, float, int and long by solving the formula at
 * the input value.
 */
using GameUtilities.Math.api;
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public class FormularbasedModifier : IFormula, IModifier<double>, IModifier<float>, IModifier<int>, IModifier<long>
	{
		private readonly IFormula formula;

		public FormularbasedModifier(IFormula formula)
		{
			this.formula = formula;
		}

		public double Modify(double value)
		{
			return Solve(value);
		}

		public double Solve(double x)
		{
			return formula.Solve(x);
		}

		public float Modify(float value)
		{
			return (float)Solve(value);
		}

		public int Modify(int value)
		{
			// The cast truncates toward zero, so a result of 2.7 becomes 2 and a result of -2.7
			// becomes -2.
			return (int)Solve(value);
		}

		public long Modify(long value)
		{
			return (long)Solve(value);
		}
	}
}
