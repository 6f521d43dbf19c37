/*
 * Declares the signal types of spell-point sharing. Each type only fixes the payload its Dispatch
 * carries; for example, RequestSpellPointsHandler dispatches the started signal with a clan and a
 * spell. The reset signal carries no payload.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Signals
{
    public class SpellPointRequestStartedSignal : Signal<Clan, SpellVO>
    {
    }

    public class SpellPointsSharedSignal : Signal<SpellSharingData, Reward>
    {
    }

    public class SpellPointRequestFinishedSignal : Signal<ClanMember>
    {
    }

    public class SpellSharingResetSignal : Signal
    {
    }
}
