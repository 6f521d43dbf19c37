/*
 * Pairs a clan member with a MemberRank number, as the data for one member cell.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Data
{
    public class ClanMemberCellData
    {
        public ClanMember ClanMember { get; set; }
        public int MemberRank { get; set; }
    }
}
