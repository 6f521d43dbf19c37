namespace UnityUtilities.Animation.AnimationEvents.Helpers
{
    /// <summary>
    /// Events of an animator state. Entering a state raises StateEntered, then Started; leaving
    /// it raises StateLeft, then OnAnimatorStateExit.
    /// </summary>
    public enum EAnimatorStateEventTypes
    {
        StateEntered,
        Started,
        StateLeft,
        OnAnimatorStateExit
    }
}
