/*
 * Applies a composite modifier to a fixed base value on every Value read, and calls OnValueChanged
 * only when the result differs from the previous one.
 */
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public class ModifiableValue<TValue> : IModifiableValue<TValue>
	{
		private TValue currentValue;

		public static implicit operator TValue(ModifiableValue<TValue> value)
		{
			return value.Value;
		}

		public TValue Value
		{
			get { return CalculateFinalValue(); }
		}

		public TValue BaseValue { get; private set; }
		public ICompositeModifier<TValue> Modifier { get; private set; }

		public ModifiableValue(TValue baseValue)
		{
			BaseValue = baseValue;
			// Starts at the base value, so a first read with no modifiers raises nothing.
			currentValue = baseValue;

			Modifier = new SimpleCompositeModifier<TValue>();
		}

		public void ResetModifiers()
		{
			Modifier = new SimpleCompositeModifier<TValue>();
			// Recomputes right away, so subclasses hear about a change caused by dropping the
			// modifiers.
			CalculateFinalValue();
		}

		protected virtual void OnValueChanged(TValue value)
		{
		}

		private TValue CalculateFinalValue()
		{
			var finalValue = Modifier.Modify(BaseValue);

			if (!finalValue.Equals(currentValue))
			{
				currentValue = finalValue;
				OnValueChanged(finalValue);
			}

			return finalValue;
		}
	}
}
