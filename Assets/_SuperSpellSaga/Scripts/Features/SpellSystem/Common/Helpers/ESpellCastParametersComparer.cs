/*
 * Single shared comparer for the spell cast parameter enum: it orders by the enum's own comparison
 * and tests equality with ==, so it serves both sorted collections and hash-keyed ones.
 */
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers
{
    public class ESpellCastParametersComparer : IComparer<ESpellCastParameters>, IEqualityComparer<ESpellCastParameters>
    {
        public static readonly ESpellCastParametersComparer Instance;

        static ESpellCastParametersComparer() => Instance = new ESpellCastParametersComparer();

        private ESpellCastParametersComparer()
        {
        }

        public int Compare(ESpellCastParameters x, ESpellCastParameters y) => x.CompareTo(y);

        public bool Equals(ESpellCastParameters x, ESpellCastParameters y) => x == y;

        public int GetHashCode(ESpellCastParameters obj) => obj.GetHashCode();
    }
}
