/*
 * Builds a BackendRewardResult for a match from local state. It picks one MATCH_REWARD reward at
 * random from the player's current area and rolls each of its pairs into currency totals. It then
 * fills a BackendUser with those totals, the unchanged area and stage ids, and stage points raised
 * by STAGE_POINTS. AddReward updates both the user and the result for each pair.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using SuperSpellSaga.Network.DevTest;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class GetMatchRewardRequestResponseCreator: AResponseCreator<BackendMatchResult> {

        private const int STAGE_POINTS = 50;

        public override object CreateResponse(BackendMatchResult request) {

            var playerProfile = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models.IGameState>().User;
            GameDatabase gameDatabase = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<Assets._SuperSpellSaga.Scripts.Features.Common.Services.GameDatabaseModel>().Database;
            AreaDefinition areaDefinition = gameDatabase.GetAreaDefinition(playerProfile.AreaDefinitionId.Value);
            var rewards = areaDefinition.Rewards;
            // Only area rewards flagged MATCH_REWARD are candidates for the pick.
            var rewardList = rewards.FindAll(reward => reward.ConditionType == EConditionType.MATCH_REWARD);

            // The int Range excludes its upper end, so any index from 0 to Count-1 can be drawn.
            // With no candidates, Range(0,0) returns 0 and indexing the empty list throws.
            RewardDefinition matchReward = rewardList[UnityEngine.Random.Range(0, rewardList.Count)];
            BackendRewardResult rewardResult = new BackendRewardResult();
            var user = new BackendUser();
            // Pairs are applied in list order against the same user and result objects.
            matchReward.RewardList.ForEach(reward => {
                AddReward(playerProfile, user, reward, rewardResult);
            });

            // The gain is fixed, so a player at 120 stage points gets 170. AreaDefinitionId and
            // StageDefinitionId must hold values, as .Value is read.
            int stagePoints = playerProfile.StagePoints + STAGE_POINTS;
            user.areaDefinitionId = playerProfile.AreaDefinitionId.Value;
            user.stageDefinitionId = playerProfile.StageDefinitionId.Value;
            user.stagePoints = stagePoints;
            rewardResult.user = user;

            return rewardResult;
        }

        /// <summary>
        /// Rolls one amount for the pair and applies it to the matching currency, or ignores it for
        /// non-currency types.
        /// </summary>
        private void AddReward(User profile, BackendUser user, RewardPair rewardPair, BackendRewardResult rewardResult) {
            
            // With integer bounds the upper end is exclusive, so the +1 lets MaxValue be rolled.
            // For example, min 10 and max 20 yields 10 through 20.
            int rewardAmount = (int)UnityEngine.Random.Range(rewardPair.MinValue, rewardPair.MaxValue + 1);
            switch (rewardPair.RewardType) {

               case ERewardType.SOFT_CURRENCY:
                    // The total is the profile value plus this roll only. Two pairs of one type
                    // make the later overwrite user's total, while rewardResult sums both rolls.
                    user.softCurrency = (int)profile.SoftCurrency + rewardAmount;
                    rewardResult.softCurrency += rewardAmount;
                    break;

                case ERewardType.HARD_CURRENCY:
                    user.hardCurrency = (int)profile.HardCurrency + rewardAmount;
                    rewardResult.hardCurrency += rewardAmount;
                    break;

                case ERewardType.CREDITS:
                    user.credits = (int)profile.Credits + rewardAmount;
                    rewardResult.credits += rewardAmount;
                    break;

                // These types are accepted but change neither user nor rewardResult.
                case ERewardType.HERO_RUNES:
                    break;

                case ERewardType.SPELL_POINTS:
                    break;

                case ERewardType.STAGE_POINTS:
                    break;

                case ERewardType.MAP_REWARD:
                    break;

                // Any other reward type throws and aborts the whole response.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

}
