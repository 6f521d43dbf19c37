/*
 * Combines bool values lazily: each helper returns a DelegateModifiedValue over source whose
 * delegate reads the other values only when it runs.
 */
using GameUtilities.ModifierAPI.api;
using GameUtilities.ModifierAPI.impl;

namespace GameUtilities.ModifierAPI.Values.Extensions
{
    public static class BoolValueExtensions
    {
        public static IValue<bool> And(this IValue<bool> source, IValue<bool> other)
        {
            // && and || short-circuit, so other.Value is not read when the given value already
            // decides the result.
            return new DelegateModifiedValue<bool>(source, value => value && other.Value);
        }

        public static IValue<bool> Or(this IValue<bool> source, IValue<bool> other)
        {
            return new DelegateModifiedValue<bool>(source, value => value || other.Value);
        }

        public static IValue<bool> Each(this IValue<bool> source, params IValue<bool>[] others)
        {
            var valueDelegate = new DelegateModifiedValue<bool>.GetValueDelegate(value =>
            {
                foreach (var otherSource in others)
                {
                    // &= does not short-circuit, so every other value is read even after one is
                    // false; with no others the given value is returned as is.
                    value &= otherSource.Value;
                }
                
                return value;
            });
            return new DelegateModifiedValue<bool>(source, valueDelegate);
        }
    }
}
