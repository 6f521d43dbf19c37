/*
 * Checks the modifier library's arithmetic with small worked numbers: chained and prioritized
 * modifiers, integer division, formulas, lifetimes, conditions, clamped values and attribute
 * values. Each test builds a modifier or value and compares its result with a number computed by
 * hand.
 */
using System;
using GameUtilities.AttributeSystem.impl;
using GameUtilities.Math.Formulas.impl;
using GameUtilities.ModifierAPI;
using GameUtilities.ModifierAPI.api;
using GameUtilities.ModifierAPI.impl;
using GameUtilities.ModifierAPI.Values.Extensions;
using Xunit;

namespace SuperSpellSaga.Tests.Toolbox
{
    /// <summary>
    /// Modifiers, modifiable values and formulas.
    /// </summary>
    public class ModifierTests
    {
        [Fact]
        public void ChainedModifiersApplyInOrder()
        {
            // Applied in chain order, (1 + 2) × 3 gives 9, while the base value stays 1.
            IModifier<int> modifier = NumberModifiers.Add(2).Multiply(3);

            var value = 1.Modify(modifier);

            Assert.Equal(9, value.Value);
            Assert.Equal(1, value.BaseValue);
        }

        [Fact]
        public void ResettingModifiersRestoresTheBaseValue()
        {
            var value = new ModifiableValue<int>(10);
            value.Modifier.Add(NumberModifiers.Subtract(4));
            Assert.Equal(6, value.Value);

            value.ResetModifiers();

            Assert.Equal(10, value.Value);
        }

        [Fact]
        public void HigherPriorityModifiersApplyFirst()
        {
            var composite = new PrioritizedCompositeModifier<int>();
            composite.Add(NumberModifiers.Add(1), 0);
            // Priority 5 runs before priority 0, so 2 × 10 + 1 gives 21; the other order would
            // give 30.
            composite.Add(NumberModifiers.Multiply(10), 5);

            Assert.Equal(21, composite.Modify(2));
        }

        [Fact]
        public void IntegerDivisionByZeroGivesZero()
        {
            // Dividing by zero yields 0 instead of throwing. −7 / 2 gives −3, because integer
            // division truncates toward zero.
            Assert.Equal(0, NumberModifiers.Divide(0).Modify(7));
            Assert.Equal(-3, NumberModifiers.Divide(2).Modify(-7));
        }

        [Fact]
        public void FormulaModifierSolvesInDoubleAndTruncates()
        {
            // The three results are 2 × 3 + 1 = 7, then 1 × 2² + 2 × 2 + 3 = 11, and finally 2 +
            // 0.9 = 2.9, which is truncated to 2.
            Assert.Equal(7, new FormularbasedModifier(new LinearFormular(2, 1)).Modify(3));
            Assert.Equal(11.0, new QuadraticFormula(1, 2, 3).Solve(2));
            Assert.Equal(2, NumberModifiers.Formula(x => x + 0.9).Modify(2));
        }

        [Fact]
        public void ExpiredModifierPassesValuesThrough()
        {
            // A negative lifetime is already over, so 1 passes through unchanged, while a
            // one-minute lifetime still adds 5.
            var expired = NumberModifiers.Add(5).LifeTime(TimeSpan.FromSeconds(-1));
            var running = NumberModifiers.Add(5).LifeTime(TimeSpan.FromMinutes(1));

            Assert.Equal(1, expired.Modify(1));
            Assert.Equal(6, running.Modify(1));
        }

        [Fact]
        public void ConditionalModifierFollowsItsCondition()
        {
            var enabled = false;
            var modifier = NumberModifiers.Multiply(2).If(() => enabled);

            Assert.Equal(3, modifier.Modify(3));
            enabled = true;
            Assert.Equal(6, modifier.Modify(3));
        }

        [Fact]
        public void ClampedValueFollowsItsSource()
        {
            var source = new ModifiableValue<int>(50);
            var clamped = new ClampedValue<int>(source, 0, 20);
            // 50 clamped into 0..20 reads 20. After subtracting 45 the source reads 5, which lies
            // inside the range, so the clamp follows it.
            Assert.Equal(20, clamped.Value);

            source.Modifier.Add(NumberModifiers.Subtract(45));

            Assert.Equal(5, clamped.Value);
        }

        [Fact]
        public void AttributeValueIsFlatTimesPercentRoundedAndNotNegative()
        {
            var attribute = new AttributeValue(5);
            attribute.PercentualValue.Modifier.Add(NumberModifiers.Multiply(0.5f));
            // A flat 5 with the percent part halved gives 2.5, which reads back as 2.
            Assert.Equal(2f, attribute.Value);

            attribute.FlatValue.Modifier.Add(NumberModifiers.Subtract(20f));
            // A flat 5 − 20 = −15 makes the product negative, which reads as 0.
            Assert.Equal(0f, attribute.Value);
        }
    }
}
