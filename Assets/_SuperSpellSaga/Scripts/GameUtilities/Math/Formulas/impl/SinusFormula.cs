/*
 * Formula returning the sine of x, with x taken in radians.
 */
using GameUtilities.Math.api;

namespace GameUtilities.Math.Formulas.impl
{
    public class SinusFormula : IFormula
    {
        public double Solve(double x)
        {
            return System.Math.Sin(x);
        }
    }
}
