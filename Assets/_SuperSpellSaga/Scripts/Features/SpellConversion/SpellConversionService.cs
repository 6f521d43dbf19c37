/*
 * Sends spell conversions to the backend and reacts to the answer. On success it fills a
 * SpellConversionResult, removes spell-upgrade notifications for spells that stopped being
 * upgradeable, and dispatches SpellPointsConvertedSignal; on failure it hands the exception to
 * ErrorService. It also computes unlock tokens for a request locally and checks rewards for
 * convertible spell points.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellConversion
{
    using System;
    using System.Collections.Generic;
    using Assets._SuperSpellSaga.Scripts.Constants;
    using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
    using Assets._SuperSpellSaga.Scripts.Features.Notifications;
    using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
    using Assets._SuperSpellSaga.Scripts.Network.Requests;
    using GameUtilities.Communication.Registries.impl;
    using GameUtilities.Communication.Services.api;
    using RSG;
    using UnityEngine;
    using EReward = Assets._SuperSpellSaga.Scripts.Meta.Definitions.ERewardType;

    public class SpellConversionService : IService
    {
        /// <summary>
        /// A null or empty request is rejected at once without a network call; otherwise Catch sits
        /// after Then, so it also receives exceptions thrown while handling a successful answer.
        /// </summary>
        public IPromise<Reward> ConvertSpells(SpellConversionRequest request, bool withIndicator = true)
        {
            if (request == null || request.EntryCount == 0)
                return Promise<Reward>.Rejected(new Exception("Invalid request!"));

            return ConvertSpellPoinsRequest.SendRequest(request, withIndicator)
                                           .Then(reward => OnSpellsConverted(request, reward))
                                           .Catch(OnConvertRequestFailed);
        }
        
        private void OnSpellsConverted(SpellConversionRequest request, Reward reward)
        {
            SpellConversionResult result = new SpellConversionResult();
            // Sums every entry's points; the token count below comes from the backend reward, not
            // from GetUnlockTokens.
            result.ConvertedPoints = request.GetTotalPoints();
            result.EarnedUnlockTokens = reward.GetRewardAmount(EReward.UNLOCK_TOKENS);
            result.RewardDefinitionId = request.SourceId;

            NotificationService notificationService 
                = GlobalContext.GetService<NotificationService>();
            foreach (SpellConversionRequest.IEntry entry in request.GetEntries())
            {
                // Compares the flag recorded when the spell was added with the spell's state now,
                // after the backend answered.
                if (entry.WasUpgradeable && !entry.Spell.IsUpgradeable())
                {
                    notificationService.RemoveNotification(
                            NotificationEvents.SpellUpgrade,
                            (int) entry.Spell.SpellSlotDefinitionId);

                    notificationService.RemoveNotification(
                        NotificationEvents.SpellUpgrade,
                        (int)entry.Spell.SpellSlotDefinitionId);
                }
            }
            GlobalContext.GetSignal<SpellPointsConvertedSignal>().Dispatch(result);
        }

        private void OnConvertRequestFailed(Exception exception)
        {
            GlobalContext.GetService<ErrorService>().HandleBackendError(exception);
        }

        /// <summary>
        /// Computed locally: each entry adds its category's UnlockTokenValue times its points plus
        /// another 0.5, then the sum is rounded down and raised to at least 1. One entry with value
        /// 2 and 3 points gives 6 + 0.5 = 6.5, so 6; one entry with 0 points gives 0.5, rounded to
        /// 0, raised to 1. An empty request returns 0.
        /// </summary>
        public int GetUnlockTokens(SpellConversionRequest request)
        {
            if (request.EntryCount == 0)
                return 0;

            float amount = 0;
            foreach(var entry in request.GetEntries())
            {
                float singleValue = entry.Spell.SpellDefinition.Category.UnlockTokenValue * entry.SpellPoints;
                amount += singleValue;
            }
            amount += request.EntryCount * 0.5f;
            return Mathf.Max(1, Mathf.FloorToInt(amount));
        }

        public bool IsConvertible(IReward reward)
        {
            // Anything that is not a SpellPointsReward, including null, counts as not convertible.
            SpellPointsReward spellReward = reward as SpellPointsReward;
            if (spellReward == null)
                return false;
            return spellReward.IsConvertible;
        }

        /// <summary>
        /// True at the first convertible reward; false for an empty list.
        /// </summary>
        public bool HasConvertibleReward(List<SpellPointsReward> rewards)
        {
            foreach (SpellPointsReward reward in rewards)
            {
                if (IsConvertible(reward))
                    return true;
            }
            return false;
        }

        public bool HasConvertibleReward(Reward reward)
        {
            foreach (IReward subReward in reward.Rewards)
            {
                if (IsConvertible(subReward))
                    return true;
            }
            return false;
        }
    }
}
