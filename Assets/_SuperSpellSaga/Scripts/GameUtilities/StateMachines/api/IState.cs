namespace GameUtilities.StateMachines.api
{
    /// <summary>
    /// A state of a state machine; the machine enters, updates and exits it and listens to its
    /// finish event.
    /// </summary>
    public interface IState
    {
        event StateFinishedEventDelegate StateFinishedEvent;
        IStateMachine StateMachine { get; set; }

        void EnterState();
        void ExitState();
        void UpdateState();
        void ResetState();
    }
}
