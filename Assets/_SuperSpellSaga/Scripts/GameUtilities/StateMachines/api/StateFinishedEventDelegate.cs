namespace GameUtilities.StateMachines.api
{
    /// <summary>
    /// Raised by a state when it has finished its work.
    /// </summary>
    public delegate void StateFinishedEventDelegate();
}
