/*
 * A transition whose requirements hold only when every condition in Conditions is fulfilled.
 */
using System.Collections.Generic;
using GameUtilities.StateMachines.api;

namespace GameUtilities.StateMachines.impl
{
    public class ConditionalStateTransition : StateTransition
    {
        /// <summary>
        /// The list reference is fixed, but its contents can still be edited after construction.
        /// </summary>
        public readonly IList<IStateCondition> Conditions;

        public ConditionalStateTransition()
        {
            Conditions = new List<IStateCondition>();
        }

        public ConditionalStateTransition(params IStateCondition[] conditions) : this()
        {
            foreach (var condition in conditions)
            {
                Conditions.Add(condition);
            }
        }
        
        public override bool AreRequirementsFullfilled()
        {
            // Stops at the first unfulfilled condition, so later conditions are not evaluated; an
            // empty list counts as fulfilled.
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
