/*
 * An ILocalizedText that renders a duration through a localization key chosen from its day, hour,
 * minute and second parts. Update precomputes the key and the parameter array whenever the
 * duration or the unit limit changes. Localize then passes both to LocalizationService.GetText, or
 * returns TimeSpan.ToString when no service exists. The key starts at the largest nonzero unit and
 * includes the units below it, up to maximalMaximalUnits.
 */
using System.Text;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class LocalizedTimerWithUnits : ILocalizedText
    {
        private readonly object[] parameters;
        /// <summary>
        /// The order matters, from largest to smallest. The key letters appear in this order, and
        /// the last entry is the unit used for zero durations.
        /// </summary>
        private static readonly TimeUnit[] units = {
            new Day(),
            new Hour(),
            new Minute(),
            new Second()};

        private System.TimeSpan timeSpan;
        private string locaKey;
        private int maximalMaximalUnits;

        /// <summary>
        /// With no limit given, all four units can appear.
        /// </summary>
        public LocalizedTimerWithUnits(System.TimeSpan duration) : this(duration, units.Length)
        {
        }

        public LocalizedTimerWithUnits(System.TimeSpan duration, int maximalUnitCount)
        {
            this.timeSpan = duration;
            this.maximalMaximalUnits = maximalUnitCount;
            // Sized for the most units a key can hold. Each Update rewrites only the leading
            // slots, and the rest keep their values from earlier updates.
            this.parameters = new object[units.Length];
            Update();
        }

        /// <summary>
        /// Returns this so calls can be chained. Key building is skipped when the duration is
        /// unchanged.
        /// </summary>
        public LocalizedTimerWithUnits SetDuration(System.TimeSpan duration)
        {
            if (duration != this.timeSpan)
            {
                this.timeSpan = duration;
                Update();
            }

            return this;
        }

        public LocalizedTimerWithUnits SetMaximalUnitCount(int unitCount)
        {
            if (unitCount != this.maximalMaximalUnits)
            {
                // Clamped to at least 1. The constructor does not clamp, but a count of 0 still
                // yields one unit, because the loop breaks only after writing.
                this.maximalMaximalUnits = Mathf.Max(1, unitCount);
                Update();
            }

            return this;
        }

        public string Localize()
        {
            var localizationService = GlobalContext.GetService<LocalizationService>();
            if (localizationService != null)
            {
                return localizationService.GetText(this.locaKey, this.parameters);
            }

            // The fallback is the unlocalized TimeSpan string.
            return this.timeSpan.ToString();
        }


        private void Update()
        {
            if (IsGreaterThanZero())
            {
                //build loca key
                var key = new StringBuilder("label_");

                //parameter index
                var currentParameterIndex = 0;
                //add all units
                for (var i = 0; i < units.Length; i++)
                {
                    var unit = units[i];
                    var value = unit.Get(this.timeSpan);

                    // Once the first nonzero unit has been taken, zero units below it are kept
                    // too, so the units stay contiguous. Example: 1 day, 0 hours, 5 minutes, 3
                    // seconds with a limit of 4 gives "label_dhms_localizedTimer" and [1,0,5,3].
                    // With a limit of 2 it gives "label_dh_localizedTimer" and [1,0].
                    if (currentParameterIndex > 0 || unit.Get(this.timeSpan) > 0)
                    {
                        this.parameters[currentParameterIndex] = value;
                        key.Append(units[i].LocaChar);
                        currentParameterIndex++;

                        if (currentParameterIndex >= maximalMaximalUnits)
                        {
                            break;
                        }
                    }
                }

                key.Append("_localizedTimer");
                this.locaKey = key.ToString();
            }
            else
            {
                // Zero durations, and negative ones whose parts are all zero or below, become
                // "label_s_localizedTimer" with the value 0.
                var lastUnit = units[units.Length - 1];
                this.locaKey = $"label_{lastUnit.LocaChar}_localizedTimer";
                this.parameters[0] = 0;
            }
        }

        /// <summary>
        /// True when any of the four parts is positive.
        /// </summary>
        private bool IsGreaterThanZero()
        {
            foreach (var timeUnit in units)
            {
                if (timeUnit.Get(this.timeSpan) > 0)
                {
                    return true;
                }
            }

            return false;
        }

        #region Timer Units

        private abstract class TimeUnit
        {
            public readonly char LocaChar;

            protected TimeUnit(char locaChar)
            {
                this.LocaChar = locaChar;
            }

            /// <summary>
            /// Returns the component within its larger unit, such as Hours in 0–23, not a total.
            /// Days is the only unbounded part.
            /// </summary>
            public abstract int Get(System.TimeSpan timeSpan);
        }

        private class Day : TimeUnit
        {
            public Day() : base('d')
            {
            }

            public override int Get(System.TimeSpan timeSpan) => timeSpan.Days;
        }

        private class Hour : TimeUnit
        {
            public Hour() : base('h')
            {
            }

            public override int Get(System.TimeSpan timeSpan) => timeSpan.Hours;
        }

        private class Minute : TimeUnit
        {
            public Minute() : base('m')
            {
            }

            public override int Get(System.TimeSpan timeSpan) => timeSpan.Minutes;
        }

        private class Second : TimeUnit
        {
            public Second() : base('s')
            {
            }

            public override int Get(System.TimeSpan timeSpan) => timeSpan.Seconds;
        }

        #endregion
    }
}
