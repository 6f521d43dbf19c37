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
    }
}
