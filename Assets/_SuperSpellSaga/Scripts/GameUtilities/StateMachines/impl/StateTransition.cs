/*
 * The default transition is always ready and switches at once. InterruptPreviousState defaults to
 * false, so in StateMachine it fires only when its source state finishes.
 */
using GameUtilities.StateMachines.api;

namespace GameUtilities.StateMachines.impl
{
    public class StateTransition : IStateTransition
    {
        public IStateMachine StateMachine { get; set; }
        public virtual bool InterruptPreviousState { get; set; }

        public virtual bool AreRequirementsFullfilled()
        {
            return true;
        }

        public virtual void TransitToState(IStateSwitch stateSwitch)
        {
            stateSwitch.SwitchState();
        }
    }
}
