/*
 * Equality comparer for EFeatures that compares values directly and hashes each one to its
 * underlying int, shared through the static Instance.
 */
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums
{
    public class EFeaturesComparer : IEqualityComparer<EFeatures>
    {
        public bool Equals(EFeatures x, EFeatures y)
        {
            return x.Equals(y);
        }

        public int GetHashCode(EFeatures obj)
        {
            return (int) obj;
        }

        public static readonly EFeaturesComparer Instance = new EFeaturesComparer();
    }
}
