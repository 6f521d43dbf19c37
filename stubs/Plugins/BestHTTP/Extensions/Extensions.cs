// Stand-in for BestHTTP (BestHTTP.Extensions): the string helper the game calls.
using System;

namespace BestHTTP.Extensions
{
    public static class Extensions
    {
        /// <summary>Parses the string as a date, or gives defaultValue when it cannot be read.</summary>
        public static DateTime ToDateTime(this string str, DateTime defaultValue = default(DateTime))
        {
            if (str == null)
            {
                return defaultValue;
            }

            DateTime result;
            return DateTime.TryParse(str, out result) ? result : defaultValue;
        }
    }
}
