/*
 * Log payload that ties a battle request entry to a clan member. ClanLog never evicts entries of
 * this type when it is full.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    public class BattleRequestClanLogMessage : IClanLogMessage
    {
        public EClanLogTypes Type => EClanLogTypes.BattleRequest;

        public ClanMember ClanMember { get; set; }

        public BattleRequestClanLogMessage(ClanMember clanMember)
        {
            ClanMember = clanMember;
        }
    }
}
