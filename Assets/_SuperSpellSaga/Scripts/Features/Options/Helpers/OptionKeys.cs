/*
 * String constants naming stored game options.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Options.Helpers
{
    /// <summary>
    /// Shared between sanitizing et. al
    /// </summary>
    public static class OptionKeys
    {
        public const string LanguageId = "langID_v2";

        /// <summary>
        /// Ends in an underscore, so it reads as a prefix to be joined with more text.
        /// </summary>
        public const string AudioVolumePrefix = "vol_";

        public const string QualityLevel = "qualityLevel";

        public const string SpellInventoryFullWarning = "spellsFullWarning";

        public const string UserLogLevel = "userLogLevel";

        public const string PapertrailLogEnabled = "papertrailLogEnabled";

        /// <summary>
        /// Marked obsolete, so any remaining reference to it draws a warning.
        /// </summary>
        [Obsolete]
        public const string FrameRate = "frameRate";
    }
}
