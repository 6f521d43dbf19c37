/*
 * Holds a TimeSpan and returns its default invariant text on each Localize call without consulting
 * the localization service; 1 hour 5 minutes gives "01:05:00".
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class LocalizedTimer : ILocalizedText
    {
        private TimeSpan duration;

        public LocalizedTimer(TimeSpan duration)
        {
            this.duration = duration;
        }

        public LocalizedTimer SetDuration(TimeSpan duration)
        {
            this.duration = duration;
            return this;
        }

        public string Localize()
        {
            return duration.ToString();
        }
    }
}
