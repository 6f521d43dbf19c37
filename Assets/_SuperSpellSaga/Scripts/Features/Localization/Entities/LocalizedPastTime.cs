/*
 * Maps a TimeSpan to one of four loca keys plus a rounded count whenever the duration is set. The
 * global LocalizationService resolves that pair on each Localize call.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class LocalizedPastTime : ILocalizedText
    {
        private TimeSpan duration;
        private string locaKey;
        private object parameter;

        public LocalizedPastTime(TimeSpan duration)
        {
            // Going through SetDuration ensures locaKey and parameter are filled before the first
            // Localize call.
            SetDuration(duration);
        }

        public void SetDuration(TimeSpan duration)
        {
            this.duration = duration;
            UpdateTranslation();
        }

        public string Localize()
        {
            var localization = GlobalContext.GetService<LocalizationService>();
            if (localization != null)
            {
                return localization.GetText(locaKey, parameter);
            }

            // Without a service, TimeSpan's default text is returned, for example "01:30:00".
            return duration.ToString();
        }

        private void UpdateTranslation()
        {
            // Units are tested from largest to smallest, so the first unit with at least one whole
            // unit wins. For example, 1 day 13 hours has TotalDays 1.54, which rounds to 2 days.
            // Math.Round rounds midpoints to even, so 2.5 hours becomes 2.
            if (duration.TotalDays >= 1)
            {
                locaKey = "label_daysPast_localizedPastTime";
                parameter = (int) Math.Round(duration.TotalDays);
            }
            else if (duration.TotalHours >= 1)
            {
                locaKey = "label_hoursPast_localizedPastTime";
                parameter = (int) Math.Round(duration.TotalHours);
            }
            else if (duration.TotalMinutes >= 1)
            {
                locaKey = "label_pastMinutes_localizedPastTime";
                parameter = (int) Math.Round(duration.TotalMinutes);
            }
            else
            {
                locaKey = "label_momentsAgo_localizedPastTime";
                // Under one minute no count is needed. The null object still goes to GetText as a
                // one-element array holding null, so the template is still run through
                // string.Format.
                parameter = null;
            }
        }
    }
}
