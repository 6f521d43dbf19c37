namespace Assets._SuperSpellSaga.Scripts.Extensions
{
    public static class IntExtensions
    {
        /// <summary>
        /// Whether the value lies in the range from min (included) to max (excluded).
        /// </summary>
        public static bool IsWithin(this int value, int min, int max)
        {
            return value >= min && value < max;
        }
    }
}
