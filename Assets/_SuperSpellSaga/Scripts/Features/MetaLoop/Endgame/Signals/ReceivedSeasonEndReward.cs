/*
 * Signal type whose payload is a string paired with a Reward.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals
{
    public class ReceivedSeasonEndReward : Signal<string, Reward>
    {
    }
}
