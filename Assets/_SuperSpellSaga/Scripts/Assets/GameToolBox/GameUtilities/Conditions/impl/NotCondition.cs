/*
 * Inverts one wrapped condition.
 */
using Assets.GameToolBox.GameUtilities.Conditions.api;

namespace Assets.GameToolBox.GameUtilities.Conditions.impl
{
    /// <summary>
    /// Fulfilled when the inner condition is not.
    /// </summary>
    public class NotCondition : ICondition
    {
        private readonly ICondition condition;

        public NotCondition(ICondition condition)
        {
            this.condition = condition;
        }

        public bool IsFullfilled()
        {
            // Nothing is cached, so the result always follows the inner condition's current state.
            return !condition.IsFullfilled();
        }
    }
}
