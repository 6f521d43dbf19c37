using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers
{
    // Custom comparer for the Player class
    public class SuperSpellPlayerComparer : IEqualityComparer<SuperSpellPlayer>
    {
        // Players are equal if their match player ids are equal.
        public bool Equals(SuperSpellPlayer x, SuperSpellPlayer y)
        {
            // Players are compared only by match player id, not by reference. Both arguments must
            // be non-null.
            return x.MatchPlayerId == y.MatchPlayerId;
        }

        // If Equals() returns true for a pair of objects 
        // then GetHashCode() must return the same value for these objects.

        public int GetHashCode(SuperSpellPlayer obj)
        {
            // The id itself serves as the hash, so objects that are equal get equal hashes.
            return obj.MatchPlayerId;
        }

        // singleton
        public static readonly SuperSpellPlayerComparer Instance;

        static SuperSpellPlayerComparer()
        {
            Instance = new SuperSpellPlayerComparer();
        }

        /// <summary>
        /// The private constructor means only Instance exists.
        /// </summary>
        private SuperSpellPlayerComparer()
        {
        }
    }
}
