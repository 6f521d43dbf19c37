using Assets.GameToolBox.GameUtilities.Conditions.api;

namespace Assets.GameToolBox.GameUtilities.Conditions.impl
{
    /// <summary>
    /// Fulfilled when any condition is; with no conditions it is not.
    /// </summary>
    public class OrCondition : CompositeCondition
    {
        public OrCondition(params ICondition[] conditions) : base(conditions)
        {
        }

        public override bool IsFullfilled()
        {
            foreach (var condition in Conditions)
            {
                if (condition.IsFullfilled())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
