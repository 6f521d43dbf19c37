namespace GameUtilities.StateMachines.api
{
    /// <summary>
    /// A requirement of a conditional transition.
    /// </summary>
    public interface IStateCondition
    {
        bool IsFullfilled();
    }
}
