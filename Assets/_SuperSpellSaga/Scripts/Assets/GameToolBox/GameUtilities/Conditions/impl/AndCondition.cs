using Assets.GameToolBox.GameUtilities.Conditions.api;

namespace Assets.GameToolBox.GameUtilities.Conditions.impl
{
    /// <summary>
    /// Fulfilled when every condition is; with no conditions it is fulfilled.
    /// </summary>
    public class AndCondition : CompositeCondition
    {
        public AndCondition(params ICondition[] conditions) : base(conditions)
        {
        }

        public override bool IsFullfilled()
        {
            foreach (var condition in Conditions)
            {
                if (!condition.IsFullfilled())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
