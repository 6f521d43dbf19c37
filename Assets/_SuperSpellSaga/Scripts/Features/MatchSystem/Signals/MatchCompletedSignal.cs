/*
 * Declares a signal whose listeners receive a MatchResultVO followed by a MatchReward, in that
 * order.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals
{
    public class MatchCompletedSignal : Signal<MatchResultVO, MatchReward>
    {
    }
}
