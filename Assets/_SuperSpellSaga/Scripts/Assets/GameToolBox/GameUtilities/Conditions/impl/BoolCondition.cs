using Assets.GameToolBox.GameUtilities.Conditions.api;

namespace Assets.GameToolBox.GameUtilities.Conditions.impl
{
    /// <summary>
    /// Fulfilled or not as fixed at construction.
    /// </summary>
    public class BoolCondition : ICondition
    {
        private readonly bool value;

        public BoolCondition(bool value)
        {
            this.value = value;
        }

        public bool IsFullfilled()
        {
            return value;
        }
    }
}
