/*
 * A signal carrying a Clan, one of its ClanMember entries and an EClanLogEvents value, in that
 * order.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Signals
{
    public class ClanMemberLevelChangedSignal : Signal<Clan, ClanMember, EClanLogEvents>
    {
        
    }
}
