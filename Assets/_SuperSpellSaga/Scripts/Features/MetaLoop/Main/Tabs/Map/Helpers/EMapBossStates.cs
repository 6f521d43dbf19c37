namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Helpers
{
    /// <summary>
    /// Locked is 0, the default value.
    /// </summary>
    public enum EMapBossStates
    {
        /// <summary>
        /// Arena boss might not be challenged
        /// </summary>
        Locked,

        /// <summary>
        /// Arena boss might be challenged.
        /// </summary>
        Active,

        /// <summary>
        /// Arena boss reward already collected.
        /// </summary>
        Finished,
    }
}
