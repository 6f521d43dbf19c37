/*
 * A signal type dispatched with two arguments, a Clan and then a ClanMember.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Signals
{
    public class ClanMemberRemovedSignal : Signal<Clan, ClanMember>
    {
        
    }
}
