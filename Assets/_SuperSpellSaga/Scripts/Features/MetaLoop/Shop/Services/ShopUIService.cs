/*
 * Answers shop UI questions from the global user state and the feature unlocks: how many idle
 * rewards can be collected, and whether free hero keys can be collected. Both give a negative
 * answer when there is no user.
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Services
{
    public class ShopUIService : IService
    {
        public int GetCollectableIdleRewardCount()
        {
            var model = GlobalContext.GetModel<IGameState>().User;
            // Returns 0 while the idle reward feature is not unlocked, even if rewards are already
            // stored.
            if (model != null && GlobalContext.GetService<FeatureService>().HasStatus(EFeatures.SHOP_IDLE_REWARD, EFeatureStatus.UNLOCKED))
            {
                return model.IdleRewardStorage.CurrentStackCount.Value;
            }

            return 0;
        }

        public bool CanCollectKeys()
        {
            var model = GlobalContext.GetModel<IGameState>().User;
            // Requires the key pack to be unlocked, its cooldown to be stopped, and room for free
            // keys.
            return model != null
                   && GlobalContext.GetService<FeatureService>().HasStatus(EFeatures.SHOP_KEY_PACK, EFeatureStatus.UNLOCKED)
                   && !model.HeroKeyPackageCooldown.IsRunning
                   && RewardHelper.HasSpaceForFreeKeys();
        }
    }
}
