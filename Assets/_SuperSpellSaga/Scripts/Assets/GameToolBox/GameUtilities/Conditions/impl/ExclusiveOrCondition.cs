/*
 * Combines child conditions so the result is true for exactly one fulfilled child, as an exclusive
 * or over any number of them.
 */
using Assets.GameToolBox.GameUtilities.Conditions.api;

namespace Assets.GameToolBox.GameUtilities.Conditions.impl
{
    /// <summary>
    /// Fulfilled when exactly one condition is.
    /// </summary>
    public class ExclusiveOrCondition : CompositeCondition
    {
        public ExclusiveOrCondition(params ICondition[] conditions) : base(conditions)
        {
        }

        public override bool IsFullfilled()
        {
            var fulfilledCount = 0;
            // Every child is evaluated, with no early exit. With three children true, false, true
            // the count is 2, so the result is false; an empty list gives false.
            foreach (var condition in Conditions)
            {
                if (condition.IsFullfilled())
                {
                    fulfilledCount++;
                }
            }
            return fulfilledCount == 1;
        }
    }
}
