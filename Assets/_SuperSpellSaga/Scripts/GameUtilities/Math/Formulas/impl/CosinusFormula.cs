/*
 * Formula returning the cosine of x, with x taken in radians.
 */
using GameUtilities.Math.api;

namespace GameUtilities.Math.Formulas.impl
{
    public class CosinusFormula : IFormula
    {
        public double Solve(double x)
        {
            return System.Math.Cos(x);
        }
    }
}
