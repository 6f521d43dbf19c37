namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Helpers
{
    /// <summary>
    /// When adding states, make sure it 
    /// - is valid to send in "arenaLevelStarted" match type metric
    /// </summary>
    public enum EMapStageStates
    {
        /// <summary>
        /// Unknown is -1, so Locked is 0, the enum's default value.
        /// </summary>
        Unknown = -1,

        Locked,

        Active,

        Finished,

        /// <summary>
        /// A stage left behind after a lost match, set by the map reward steps.
        /// </summary>
        Failed,

        /// <summary>
        /// A stage left behind after a won match, set by the map reward steps.
        /// </summary>
        Completed,
    }
}
