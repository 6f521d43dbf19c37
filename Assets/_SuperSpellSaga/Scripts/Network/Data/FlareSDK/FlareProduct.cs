/*
 * Serializable store product carrying ids, a tracking currency code and amount, key/amount reward
 * pairs and display info. GetReward resolves the product's reward definition from the game
 * database in the global context.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Network.Data.FlareSDK {

    [Serializable]
    public class FlareProduct {

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof (FlareProduct));

        public string flareProductId;

        public string storeProductId;

        public string trackingIsoCurrencyCode;

        public string trackingAmount;

        public List<BackendKeyAmountPair> rewards;

        public FlareDisplayInfo displayInfo;

        public RewardDefinition GetReward() {
            // The reward definition id travels as the amount of the pair keyed "rewardId"; Find
            // returns the first such pair.
            var relatedRewardPair = rewards.Find(pair => pair.key == "rewardId");
            var rewardDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.GetRewardDefinition(relatedRewardPair.amount);
            return rewardDefinition;
        }
    }
}
