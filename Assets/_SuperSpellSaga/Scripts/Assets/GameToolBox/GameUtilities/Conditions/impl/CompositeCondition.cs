using System.Collections.Generic;
using Assets.GameToolBox.GameUtilities.Conditions.api;

namespace Assets.GameToolBox.GameUtilities.Conditions.impl
{
    /// <summary>
    /// A condition made of other conditions; subclasses decide how they combine. The conditions
    /// are evaluated on every check.
    /// </summary>
    public abstract class CompositeCondition : ICondition
    {
        public readonly IList<ICondition> Conditions;

        protected CompositeCondition(params ICondition[] conditions)
        {
            Conditions = new List<ICondition>(conditions);
        }

        public abstract bool IsFullfilled();
    }
}
