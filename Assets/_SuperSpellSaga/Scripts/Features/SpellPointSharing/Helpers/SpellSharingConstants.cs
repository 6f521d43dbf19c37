using System;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Helpers
{
    /// <summary>
    /// Example: levels 5 and 7 differ by 2 and can share; 5 and 8 differ by 3 and cannot.
    /// </summary>
    public static class SpellSharingConstants
    {
        /// <summary>
        /// If the two players have a greater spell level than this value, they
        /// cant share spell points.
        /// </summary>
        public const Int32 MaxLevelDifference = 2;
    }
}
