using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Meta.Helpers
{
    /// <summary>
    /// Compares by the enum's integer value, usable as a dictionary comparer for EConditionType keys.
    /// </summary>
    public class EConditionTypeComparer : IEqualityComparer<EConditionType>
    {
        public static readonly EConditionTypeComparer Instance = new EConditionTypeComparer();

        public bool Equals(EConditionType x, EConditionType y)
        {
            return x == y;
        }

        public int GetHashCode(EConditionType obj)
        {
            return (int)obj;
        }
    }
}
