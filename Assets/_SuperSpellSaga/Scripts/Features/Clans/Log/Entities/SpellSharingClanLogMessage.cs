/*
 * Log payload for a member's spell point request. SpellPointRequestObserver compares its Request
 * with the member's current one, and ClanLog never evicts it.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    public class SpellSharingClanLogMessage : IClanLogMessage
    {
        public EClanLogTypes Type => EClanLogTypes.SpellSharingRequest;

        public ClanMember ClanMember { get; private set; }

        public SpellPointRequest Request { get; set; }

        public SpellSharingClanLogMessage(ClanMember clanMember, SpellPointRequest request)
        {
            ClanMember = clanMember;
            Request = request;
        }
    }
}
