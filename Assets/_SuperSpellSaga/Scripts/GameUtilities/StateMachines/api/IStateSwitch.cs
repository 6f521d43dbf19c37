namespace GameUtilities.StateMachines.api
{
    /// <summary>
    /// Handed to a transition; SwitchState leaves the source state and enters the target state.
    /// </summary>
    public interface IStateSwitch
    {
        IState SourceState { get; }
        IState TargetState { get; }

        void SwitchState();
    }
}
