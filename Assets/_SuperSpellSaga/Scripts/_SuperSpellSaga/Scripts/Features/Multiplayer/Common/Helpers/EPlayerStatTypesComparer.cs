using System.Collections.Generic;

namespace _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers
{
    /// <summary>
    /// Compares by the enum's integer value, usable as a dictionary comparer for EPlayerStatTypes
    /// keys.
    /// </summary>
    public class EPlayerStatTypesComparer : IEqualityComparer<EPlayerStatTypes>
    {
        public static readonly EPlayerStatTypesComparer Instance = new EPlayerStatTypesComparer();

        public bool Equals(EPlayerStatTypes x, EPlayerStatTypes y)
        {
            return x == y;
        }

        public int GetHashCode(EPlayerStatTypes obj)
        {
            return (int)obj;
        }
    }
}
