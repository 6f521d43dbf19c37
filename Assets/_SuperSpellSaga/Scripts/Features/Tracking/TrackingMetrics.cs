namespace Assets._SuperSpellSaga.Scripts.Features.Tracking
{
    /// <summary>
    /// Metrics used for generating some statistics in GameAnalytics. Mainly based off the GMC metrics, so do not change them arbitrarily.
    /// </summary>
    public static class TrackingMetrics
    {
        /// <summary>
        /// These strings are metric names used in analytics reports. Renaming a value splits the
        /// statistics into an old series and a new series.
        /// </summary>
        public const string Level = "Level";
        public const string Price = "Price";
        public const string StagePoints = "StagePoints";
        public const string SoftCurrency = "SoftCurrency";
        public const string HardCurrency = "HardCurrency";
        public const string HeroRunes = "HeroRunes";
        public const string HeroKeys = "Keys";
    }
}
