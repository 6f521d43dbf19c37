/*
 * Shop reward intro for an area pack. On top of the base setup, it shows the package name as the
 * header and places two copies of the package's area-pack widget, one in the left container and
 * one in the right.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using UnityEngine;
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop
{
    public class AreaPackRewardIntro : SimpleRewardIntro<ShopPackageRewardIntroSetup>
    {
        [SerializeField]
        private LocalizedTextComponent headerTxt;

        [SerializeField]
        private Transform leftPackContainer;

        [SerializeField]
        private Transform rightPackContainer;

        protected override void Setup(ShopPackageRewardIntroSetup setup)
        {
            base.Setup(setup);

            this.headerTxt.SetText(setup.Package.Description.Name.Create());

            var context = setup.Package.GetContext<AreaPackShopPackageContext>();

            // Both copies get the same package. Effects are stripped from each, and its anchored
            // position is zeroed so it sits on its container's anchor point.
            var leftWidget = Instantiate(context.AreaPackAsset, this.leftPackContainer);
            leftWidget.RemoveEffects();
            leftWidget.SetShopPackage(setup.Package);
            leftWidget.rectTransform().anchoredPosition = Vector2.zero;
            
            var rightWidget = Instantiate(context.AreaPackAsset, this.rightPackContainer);
            rightWidget.RemoveEffects();
            rightWidget.SetShopPackage(setup.Package);
            rightWidget.rectTransform().anchoredPosition = Vector2.zero;
        }
    }
}
