/*
 * Builds arithmetic IModifier instances for int, long, float and double by capturing the operand
 * in a lambda handed to DelegatedModifier, and wraps formulas in FormularbasedModifier. Each
 * extension overload builds the matching standalone step and hands it to the receiver's Combine,
 * so a chain is assembled one step at a time. Operands are fixed when a step is created, not when
 * it is applied. Every standalone Divide maps a zero divisor to a result of 0.
 */
using GameUtilities.Math.api;
using GameUtilities.Math.Formulas.impl;
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	/// <summary>
	/// Factories for arithmetic modifiers, plus extension overloads that append a step to an
	/// existing modifier through Combine.
	/// </summary>
	public static class NumberModifiers
	{
		/// <summary>
		/// Wraps an arbitrary double function. A null delegate makes the FunctionFormula
		/// constructor throw.
		/// </summary>
		public static FormularbasedModifier Formula(FunctionFormula.FormulaDelegate formula)
		{
			// The concrete FormularbasedModifier type is returned here, whereas the IFormula
			// overload in the double region exposes only IModifier<double>.
			return new FormularbasedModifier(new FunctionFormula(formula));
		}

		#region int

		public static IModifier<int> Add(int modifier)
		{
			// The operand is captured when the factory runs, so one returned modifier can be
			// applied to many values. In the default unchecked context int addition wraps on
			// overflow, so int.MaxValue + 1 gives int.MinValue.
			return new DelegatedModifier<int>(value => value + modifier);
		}

		public static IModifier<int> Subtract(int modifier)
		{
			return new DelegatedModifier<int>(value => value - modifier);
		}

		public static IModifier<int> Multiply(int modifier)
		{
			// Multiply(0) maps every input to 0.
			return new DelegatedModifier<int>(value => value * modifier);
		}

		/// <summary>
		/// A divisor of zero yields 0 instead of throwing. Int division truncates toward zero, so
		/// -7 / 2 gives -3.
		/// </summary>
		public static IModifier<int> Divide(int modifier)
		{
			// The guard tests only the divisor, so applying Divide(-1) to int.MinValue still
			// raises OverflowException, as .NET integer division does.
			return new DelegatedModifier<int>(value => modifier != 0 ? value / modifier : 0);
		}

		/// <summary>
		/// Extension overloads chain a further step after the receiver. The receiver's result
		/// becomes this step's input, so order matters: Add(2) then Multiply(3) maps 1 to 9.
		/// </summary>
		public static IModifier<int> Add(this IModifier<int> modifier, int value)
		{
			// With a single int argument, Add(value) resolves to the static int factory rather
			// than to this extension. The new step is passed to the receiver's Combine, and
			// Combine's result is returned.
			return modifier.Combine(Add(value));
		}

		public static IModifier<int> Subtract(this IModifier<int> modifier, int value)
		{
			return modifier.Combine(Subtract(value));
		}

		public static IModifier<int> Multiply(this IModifier<int> modifier, int value)
		{
			return modifier.Combine(Multiply(value));
		}

		public static IModifier<int> Divide(this IModifier<int> modifier, int value)
		{
			return modifier.Combine(Divide(value));
		}

		#endregion

		#region long

		public static IModifier<long> Add(long modifier)
		{
			return new DelegatedModifier<long>(value => value + modifier);
		}

		public static IModifier<long> Subtract(long modifier)
		{
			return new DelegatedModifier<long>(value => value - modifier);
		}

		public static IModifier<long> Multiply(long modifier)
		{
			return new DelegatedModifier<long>(value => value * modifier);
		}

		/// <summary>
		/// A divisor of zero yields 0 instead of throwing.
		/// </summary>
		public static IModifier<long> Divide(long modifier)
		{
			// Long division also truncates toward zero, so -7L / 2 gives -3.
			return new DelegatedModifier<long>(value => modifier != 0 ? value / modifier : 0);
		}

		public static IModifier<long> Add(this IModifier<long> modifier, long value)
		{
			return modifier.Combine(Add(value));
		}

		public static IModifier<long> Subtract(this IModifier<long> modifier, long value)
		{
			return modifier.Combine(Subtract(value));
		}

		public static IModifier<long> Multiply(this IModifier<long> modifier, long value)
		{
			return modifier.Combine(Multiply(value));
		}

		public static IModifier<long> Divide(this IModifier<long> modifier, long value)
		{
			return modifier.Combine(Divide(value));
		}

		#endregion

		#region float

		public static IModifier<float> Add(float modifier)
		{
			return new DelegatedModifier<float>(value => value + modifier);
		}

		public static IModifier<float> Subtract(float modifier)
		{
			return new DelegatedModifier<float>(value => value - modifier);
		}

		public static IModifier<float> Multiply(float modifier)
		{
			return new DelegatedModifier<float>(value => value * modifier);
		}

		public static IModifier<float> Divide(float modifier)
		{
			// The float divisor is compared with the integer 0 promoted to float, so both 0f and
			// -0f take the zero branch. A NaN divisor fails the equality and gives NaN. A tiny
			// nonzero divisor can give infinity: 1f / 1e-45f exceeds float's range.
			return new DelegatedModifier<float>(value => modifier != 0 ? value / modifier : 0);
		}

		public static IModifier<float> Add(this IModifier<float> modifier, float value)
		{
			return modifier.Combine(Add(value));
		}

		public static IModifier<float> Subtract(this IModifier<float> modifier, float value)
		{
			return modifier.Combine(Subtract(value));
		}

		public static IModifier<float> Multiply(this IModifier<float> modifier, float value)
		{
			return modifier.Combine(Multiply(value));
		}

		public static IModifier<float> Divide(this IModifier<float> modifier, float value)
		{
			return modifier.Combine(Divide(value));
		}

		#endregion

		#region double

		public static IModifier<double> Add(double modifier)
		{
			return new DelegatedModifier<double>(value => value + modifier);
		}

		public static IModifier<double> Subtract(double modifier)
		{
			return new DelegatedModifier<double>(value => value - modifier);
		}

		public static IModifier<double> Multiply(double modifier)
		{
			return new DelegatedModifier<double>(value => value * modifier);
		}

		public static IModifier<double> Divide(double modifier)
		{
			// The same rule holds in double: 1.0 / 0.0 would normally be infinity, but here it
			// gives 0.
			return new DelegatedModifier<double>(value => modifier != 0 ? value / modifier : 0);
		}

		/// <summary>
		/// Returns the shared formula-backed modifier typed as double.
		/// </summary>
		public static IModifier<double> Formula(IFormula formula)
		{
			// Because the result is typed IModifier<double>, the double extension overloads in
			// this region can be chained onto it, as in Formula(f).Multiply(2.0).
			return new FormularbasedModifier(formula);
		}

		public static IModifier<double> Add(this IModifier<double> modifier, double value)
		{
			return modifier.Combine(Add(value));
		}

		public static IModifier<double> Subtract(this IModifier<double> modifier, double value)
		{
			return modifier.Combine(Subtract(value));
		}

		public static IModifier<double> Multiply(this IModifier<double> modifier, double value)
		{
			return modifier.Combine(Multiply(value));
		}

		public static IModifier<double> Divide(this IModifier<double> modifier, double value)
		{
			// Divide(value) resolves to the static double factory, so the zero-divisor rule also
			// applies to the appended step.
			return modifier.Combine(Divide(value));
		}

		#endregion
	}
}
