/*
 * Specializes the simple reward intro for shop package rewards; on setup it runs the shared intro
 * setup, then fills an optional label with the package's localized name.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros
{
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop;
    using UnityEngine;

    public class ShopRewardIntro : SimpleRewardIntro<ShopPackageRewardIntroSetup>
    {
        [SerializeField]
        private LocalizedTextComponent packageNameTxt;

        protected override void Setup(ShopPackageRewardIntroSetup setup)
        {
            // Runs the shared setup before the package name label is filled.
            base.Setup(setup);
            // The null-conditional lets prefabs without a name label still work.
            this.packageNameTxt?.SetText(setup.Package.Description.Name.Create());
        }
    }
}
