using System;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions
{
    /// <summary>
    /// App stores used.
    /// </summary>
    [Serializable]
    public enum EAppStore
    {
        /// <summary>
        /// Google play market for android devices.
        /// </summary>
        GooglePlayStore,

        /// <summary>
        /// Apple store for apple devices.
        /// </summary>
        AppleStore,
    }
}
