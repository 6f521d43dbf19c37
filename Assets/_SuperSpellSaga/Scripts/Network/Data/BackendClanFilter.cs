/*
 * Serializable clan search filter. The score and member bounds are strings, not numbers, and sit
 * beside a joinable flag.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendClanFilter
    {
        public string name;
        public string region;
        public string minScore;
        public string minMember;
        public string maxMember;
        public bool joinable;
    }
}
