namespace GameUtilities.StateMachines.api
{
    /// <summary>
    /// A way from one state to another; it decides whether it may be taken and carries out the
    /// switch.
    /// </summary>
    public interface IStateTransition
    {
        IStateMachine StateMachine { get; set; }
        bool InterruptPreviousState { get; }

        bool AreRequirementsFullfilled();
        void TransitToState(IStateSwitch stateSwitch);
    }
}
