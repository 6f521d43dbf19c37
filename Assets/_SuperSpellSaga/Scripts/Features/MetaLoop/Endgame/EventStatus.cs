namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame
{
    /// <summary>
    /// Helper enum for UI to display different information on events / raids.
    /// The state is provided by the server and should be VERIFIED on rewards request.
    /// </summary>
    public enum EventStatus
    {
        /// <summary>
        /// Default value, 0.
        /// </summary>
        Unknown,

        /// <summary>
        /// Pre-Phase before the event begins. UI will change to start countdown after 'lastStart'.
        /// </summary>
        Scheduled,

        /// <summary>
        /// Battle Phase
        /// </summary>
        Running,

        /// <summary>
        /// Give Reward Phase
        /// </summary>
        RewardPending,

        /// <summary>
        /// Finished Battle and Reward Phase.
        /// </summary>
        Ended
    }
}
