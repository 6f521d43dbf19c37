/*
 * Extension helpers that build modifier chains fluently. Modify wraps a plain value in a
 * ModifiableValue and attaches modifiers to it, and Combine merges modifiers into one
 * SimpleCompositeModifier. LifeTime wraps a modifier in a TimedModifier, and the If overloads gate
 * a modifier behind a condition. Because each helper returns an IModifier, calls nest:
 * x.If(c).LifeTime(t) gives a timed wrapper around a conditional one.
 */
using System;
using GameUtilities.ModifierAPI.api;
using GameUtilities.ModifierAPI.impl;
using GameUtilities.ModifierAPI.Values.Extensions;

namespace GameUtilities.ModifierAPI
{
    public static class ModifierExtensions
    {
        public static ModifiableValue<T> Modify<T>(this T value, params IModifier<T>[] modifiers)
        {
            var modifiableValue = new ModifiableValue<T>(value);
            // Modifiers are added to the value's Modifier in argument order; an empty params array
            // leaves none attached.
            foreach (var m in modifiers)
            {
                modifiableValue.Modifier.Add(m);
            }
            return modifiableValue;
        }
        
        public static IModifier<T> Combine<T>(this IModifier<T> modifier, params IModifier<T>[] others)
        {
            // If the receiver is already a composite, the others are added to that same instance,
            // so it is changed in place and returned rather than copied.
            var composite = modifier as SimpleCompositeModifier<T>;
            if (composite == null)
            {
                composite = new SimpleCompositeModifier<T>();
                composite.Add(modifier);
            }
            foreach (var m in others)
            {
                composite.Add(m);
            }
            return composite;
        }
        
        public static IModifier<T> LifeTime<T>(this IModifier<T> modifier, TimeSpan lifeTime)
        {
            return new TimedModifier<T>(modifier, lifeTime);
        }
        
        public static IModifier<T> If<T>(this IModifier<T> modifier, IValue<bool> condition)
        {
            // The condition is read on every Modify call, not when the wrapper is built; when it
            // is false the input value passes through unchanged.
            return new DelegatedModifier<T>(value => condition.Value ? modifier.Modify(value) : value);
        }
        
        public static IModifier<T> If<T>(this IModifier<T> modifier, Func<T, bool> condition)
        {
            return new DelegatedModifier<T>(value => condition.Invoke(value) ? modifier.Modify(value) : value);
        }
        
        public static IModifier<T> If<T>(this IModifier<T> modifier, Func<bool> condition)
        {
            return new DelegatedModifier<T>(value => condition.Invoke() ? modifier.Modify(value) : value);
        }
    }
}
