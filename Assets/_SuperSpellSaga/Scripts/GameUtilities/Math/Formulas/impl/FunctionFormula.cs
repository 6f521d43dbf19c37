/*
 * Wraps a caller-supplied delegate as an IFormula, so any double-to-double function can be used
 * wherever a formula is expected.
 */
using System;
using GameUtilities.Math.api;

namespace GameUtilities.Math.Formulas.impl
{
	public class FunctionFormula : IFormula
	{
		public delegate double FormulaDelegate(double x);

		private readonly FormulaDelegate formula;

		public FunctionFormula(FormulaDelegate formula)
		{
			// Rejected here so that Solve never has to check for a missing delegate.
			if (formula == null)
			{
				throw new ArgumentException("The formula delegate can not be null!", "formula");
			}

			this.formula = formula;
		}

		public double Solve(double x)
		{
			return formula(x);
		}
	}
}
