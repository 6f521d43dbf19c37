/*
 * Finds the on-screen point a reward is tied to by choosing a position getter from the reward's
 * condition type and delegating to it. A new getter is chosen on every GetPosition call.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters
{
    public class RewardPositionGetter : IPositionGetter
    {
        private readonly Reward reward;

        public RewardPositionGetter(Reward reward)
        {
            this.reward = reward;
        }

        public Vector3 GetPosition(MapTabPanel widget)
        {
            return CreateSourceGetter(reward).GetPosition(widget);
        }

        private IPositionGetter CreateSourceGetter(Reward reward)
        {
            // Stage and area come from the profile state saved before the reward, not the current
            // one.
            PlayerProfileSnapshot playerProfile = reward.PreviousProfileState;
            EConditionType conditionType = reward.ConditionType;
            switch (conditionType)
            {
                case EConditionType.OPPONENT_REWARD:
                    return new MapStagePositionGetter(playerProfile.WorldState.StageId);
                case EConditionType.MATCH_REWARD:
                    // PvPMatch is the fallback argument here, so only a detail yielding BossMatch
                    // routes to the boss position.
                    var mode = reward.GetDetail(ERewardDetails.MatchType, EMatchTypes.PvPMatch);
                    if (mode == EMatchTypes.BossMatch)
                    {
                        return new BossPositionGetter(playerProfile.WorldState.AreaId);
                    }
                    return new MapStagePositionGetter(playerProfile.WorldState.StageId);
                
                case EConditionType.NONE:
                case EConditionType.QUEST:
                case EConditionType.AD_REWARD_CHEST:
                case EConditionType.SEASON_END_REWARD:
                    // These rewards point at a map slot by their MapSlotId detail, with 0 as the
                    // fallback argument.
                    return new MapSlotPositionGetter(reward.GetDetail(ERewardDetails.MapSlotId, 0));

                case EConditionType.WIN_COUNT_REWARD:
                    return new WinCountWidgetPositionGetter();
                // Condition types not listed above resolve to the world origin.
                default:
                    return new FixedPositionGetter(Vector3.zero);
            }
        }
    }
}
