using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Meta.Helpers
{
    /// <summary>
    /// Compares by the enum's integer value, usable as a dictionary comparer for ERewardType keys.
    /// </summary>
    public class ERewardTypeComparer : IEqualityComparer<ERewardType>
    {
        public static readonly ERewardTypeComparer Instance = new ERewardTypeComparer();

        public bool Equals(ERewardType x, ERewardType y)
        {
            return x == y;
        }

        public int GetHashCode(ERewardType obj)
        {
            return (int)obj;
        }
    }
}
