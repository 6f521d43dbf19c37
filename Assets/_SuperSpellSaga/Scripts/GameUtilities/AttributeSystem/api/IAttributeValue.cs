using GameUtilities.ModifierAPI.api;

namespace GameUtilities.AttributeSystem.api {
    /// <summary>
    /// The value of an attribute, made of a flat part and a percentual multiplier.
    /// </summary>
    public interface IAttributeValue {
        IModifiableValue<float> FlatValue { get; }
        IModifiableValue<float> PercentualValue { get; }
        float Value { get; }
    }
}
