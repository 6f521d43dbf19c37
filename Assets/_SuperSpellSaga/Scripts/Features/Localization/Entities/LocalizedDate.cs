/*
 * Turns a date into localized text by passing its parts as zero-padded strings to one of two loca
 * templates through the global LocalizationService. The template with time is used when
 * IncludeTime is set. FromMilliseconds first converts a millisecond count with DateTimeUtility.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class LocalizedDate : ILocalizedText
    {
        /// <summary>
        /// Both fields are public and read on each Localize call, so changing them changes the next
        /// output.
        /// </summary>
        public DateTime Date;
        public bool IncludeTime;

        public LocalizedDate(DateTime date, bool includeTime = false)
        {
            Date = date;
            IncludeTime = includeTime;
        }

        public static LocalizedDate FromMilliseconds(long milliseconds, bool includeTime = false)
        {
            return new LocalizedDate(DateTimeUtility.MillisToDateTime(milliseconds), includeTime);
        }

        public string Localize()
        {
            var localization = GlobalContext.GetService<LocalizationService>();
            if (localization != null)
            {
                if (IncludeTime)
                {
                    // The template receives six strings in the order year, month, day, hour,
                    // minute, second; the translation alone decides their arrangement and
                    // separators.
                    return localization.GetText("label_localizedDateWithTime",
                        AddLeadingZero(Date.Year),
                        AddLeadingZero(Date.Month),
                        AddLeadingZero(Date.Day),
                        AddLeadingZero(Date.Hour),
                        AddLeadingZero(Date.Minute),
                        AddLeadingZero(Date.Second)
                    );
                }
                else
                {
                    return localization.GetText("label_localizedDate",
                        AddLeadingZero(Date.Year),
                        AddLeadingZero(Date.Month),
                        AddLeadingZero(Date.Day)
                    );
                }
            }

            // With no service the result is always the long time-of-day string, whatever
            // IncludeTime says.
            return Date.ToLongTimeString();
        }

        private string AddLeadingZero(int number)
        {
            // Values from -9 to 9 get a "0" prefix, so month 7 becomes "07" and minute 0 becomes
            // "00"; a year such as 2024 passes through unchanged.
            if (number <= 9 && number >= -9)
                return "0" + number;
            return number.ToString();
        }
    }
}
