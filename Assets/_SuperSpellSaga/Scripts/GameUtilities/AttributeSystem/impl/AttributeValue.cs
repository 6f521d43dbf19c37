/*
 * Computes a non-negative whole number as the product of a flat part, built from the given initial
 * value, and a percentual factor created at 1, the neutral factor of the product.
 */
using System;
using GameUtilities.AttributeSystem.api;
using GameUtilities.ModifierAPI.api;
using GameUtilities.ModifierAPI.impl;

namespace GameUtilities.AttributeSystem.impl {
    /// <summary>
    /// A value that can have multiple modifiers influence it.
    /// </summary>
    public class AttributeValue : IAttributeValue {
        public IModifiableValue<float> FlatValue {
            get { return flatValue; }
        }

        public IModifiableValue<float> PercentualValue {
            get { return percentualValue; }
        }

        public virtual float Value {
            get {
                var result = flatValue.Value * percentualValue.Value;
                // Negative products clamp to 0, then Math.Round rounds halves to even: flat 10
                // times factor 1.25 gives 12.5, which becomes 12.
                return (float)System.Math.Round(System.Math.Max(0, result));
            }
        }

        private readonly ModifiableValue<float> flatValue;
        private readonly ModifiableValue<float> percentualValue;

        public AttributeValue() : this(0) {
        }

        public AttributeValue(float initialValue) {
            flatValue = new ModifiableValue<float>(initialValue);
            percentualValue = new ModifiableValue<float>(1);
        }
    }
}
