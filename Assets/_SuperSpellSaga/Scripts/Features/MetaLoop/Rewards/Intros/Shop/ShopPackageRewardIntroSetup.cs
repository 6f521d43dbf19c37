/*
 * Carries the shop package behind a reward plus an optional custom intro; the condition type is
 * always SHOP, and the custom intro stays null unless one is passed.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop
{
    public class ShopPackageRewardIntroSetup : IRewardIntroSetup
    {
        public readonly IShopPackage Package;

        public RewardIntro CustomIntro { get; }

        public EConditionType RewardConditionType { get { return EConditionType.SHOP; } }

        public ShopPackageRewardIntroSetup (IShopPackage package, RewardIntro customIntro = null)
        {
            this.Package = package;
            this.CustomIntro = customIntro;
        }
    }
}
