/*
 * Converts between Unix-epoch milliseconds and DateTime, and measures the time from a timestamp to
 * now.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Helpers {
    public static class DateTimeUtility {
        /// <summary>
        /// Built with the default DateTimeKind, Unspecified, so results carry no time-zone
        /// information.
        /// </summary>
        private static readonly DateTime BaseDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        public static DateTime MillisToDateTime(long millis) {
            var fromMilliseconds =  TimeSpan.FromMilliseconds(millis);
            return BaseDate.Add(fromMilliseconds);   
        }

        public static long DateTimeToMillis(DateTime dateTime) {
            // The cast drops fractional milliseconds, for example 1500.9 becomes 1500.
            return (long) dateTime.Subtract(BaseDate).TotalMilliseconds;
        }

        public static TimeSpan GetTimeDelta(DateTime timeStamp) {
            // Measured against local DateTime.Now. A timestamp in the future gives a negative
            // span.
            return DateTime.Now - timeStamp;
        }
    }
}
