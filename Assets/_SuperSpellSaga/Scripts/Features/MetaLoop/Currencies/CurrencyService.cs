/*
 * Answers currency questions for the meta game. It finds definitions by reward type, shop payment
 * type or backend id in the array given at construction, and reads balances from the global game
 * state. It also prices skipping a timed map reward. Payment types map onto reward types, and
 * every balance lookup ends in the reward-type overload. Unmatched types or missing definitions
 * yield null or zero rather than an exception.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies
{
    public class CurrencyService : IService
    {
        /// <summary>
        /// Free window at the end of a reward timer: once 300 or fewer seconds remain, skipping
        /// costs nothing.
        /// </summary>
        private static readonly ObscuredInt freeSkipTimeSeconds = 300;
        
        private readonly CurrencyDefinition[] currencies;

        public CurrencyService(CurrencyDefinition[] currencies)
        {
            this.currencies = currencies;
        }
        
        /// <summary>
        /// Linear scan returning the first definition with a matching reward type, so an earlier
        /// array entry wins over a duplicate; null when none matches.
        /// </summary>
        [CanBeNull]
        public CurrencyDefinition GetCurrencyDefinition(ERewardType type)
        {
            foreach (var currency in currencies)
            {
                if (currency.RewardType != type)
                {
                    continue;
                }
                
                return currency;
            }
            
            return null;
        }

        /// <summary>
        /// Only the soft and hard currency payment types map to a definition; any other payment
        /// type returns null.
        /// </summary>
        [CanBeNull]
        public CurrencyDefinition GetCurrencyDefinition(EShopPaymentType type)
        {
            switch (type)
            {
                case EShopPaymentType.SoftCurrency:
                    return GetCurrencyDefinition(ERewardType.SOFT_CURRENCY);
                case EShopPaymentType.HardCurrency:
                    return GetCurrencyDefinition(ERewardType.HARD_CURRENCY);
            }

            return null;
        }
        
        [CanBeNull]
        public CurrencyDefinition GetCurrencyByBackendId(string backendId)
        {
            foreach (var currency in currencies)
            {
                if (currency.BackendId != backendId)
                {
                    continue;
                }
                
                return currency;
            }
            
            return null;
        }
        
        public ObscuredInt GetCurrencyAmount(EShopPaymentType type)
        {
            var definition = GetCurrencyDefinition(type);
            return GetCurrencyAmount(definition);
        }

        /// <summary>
        /// A null definition gives zero, which covers payment types that map to no currency.
        /// </summary>
        public ObscuredInt GetCurrencyAmount(CurrencyDefinition currency)
        {
            return currency != null ? GetCurrencyAmount(currency.RewardType) : 0;
        }

        /// <summary>
        /// Reads the live balance from the user model on every call; reward types without a case
        /// here give zero.
        /// </summary>
        public ObscuredInt GetCurrencyAmount(ERewardType type)
        {
            var user = GlobalContext.GetModel<IGameState>().User;

            switch (type)
            {
                case ERewardType.HARD_CURRENCY:
                    return user.HardCurrency;
                case ERewardType.STAGE_POINTS:
                    return user.StagePoints;
                case ERewardType.SOFT_CURRENCY:
                    return user.SoftCurrency;
                case ERewardType.CREDITS:
                    return user.Credits;
                case ERewardType.UNLOCK_TOKENS:
                    return user.UnlockTokens;
            }

            return 0;
        }

        /// <summary>
        /// Charges the total skip price in proportion to the paid part of the timer still left.
        /// Example: 900 seconds left of a 1500-second reward priced 50 gives 600 of 1200 paid
        /// seconds, so 0.5 × 50 = 25. The result is rounded up, so any paid time left costs at
        /// least 1 when the price is positive.
        /// </summary>
        public ObscuredInt GetRewardSkipPrice(MapReward reward)
        {
            ObscuredInt freeSkipTimeLeft = Mathf.Max(reward.TimeLeft - freeSkipTimeSeconds, 0);
            if (freeSkipTimeLeft > 0)
            {
                ObscuredFloat percent = ((float)freeSkipTimeLeft) / (reward.RewardDefinition.DurationInSeconds - freeSkipTimeSeconds);
                return Mathf.CeilToInt(((float)reward.RewardDefinition.QuestDetails.TotalSkipPrice) * percent);
            }

            return 0;
        }

        public ObscuredInt GetPlayerSoftCurrency()
        {
            return GetCurrencyAmount(ERewardType.SOFT_CURRENCY);
        }

        public ObscuredInt GetPlayerHardCurrency()
        {
            return GetCurrencyAmount(ERewardType.HARD_CURRENCY);
        }
        
        public ObscuredInt GetPlayerCredits()
        {
            return GetCurrencyAmount(ERewardType.CREDITS);
        }
    }
}
