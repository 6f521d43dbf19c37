/*
 * Serializable value type of clan search criteria; left at default, Name is null, the counts and
 * score are 0 and IsJoinable is false.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Constants;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Data
{
    [Serializable]
    public struct ClanFilter
    {
        public string Name;
        public ClanRegion Region;
        public int MinScore;
        public int MinMemberCount;
        public int MaxMemberCount;
        public bool IsJoinable;
    }
}
