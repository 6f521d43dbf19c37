/*
 * Category widget for free packs that binds each new package to one of the category's prepared
 * pack widgets and then records it. A package with no matching widget is dropped without being
 * recorded.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Meta.Ads;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public sealed class FreePackCategoryWidget : ShopPackCategoryWidget
    {
        public override void AddPackage(IShopPackage shopPackage)
        {
            if (shopPackages.Contains(shopPackage))
            {
                return;
            }

            ShopPackElement packageWidget = null;
            if (shopPackage.TypeContext.Type == EShopPackageType.AdOffer)
            {
                packageWidget = GetAdOfferPack(shopPackage.GetType<AdOfferTypeContext>().Offer);
            }
            else
            {
                // Takes the first widget whose placement equals the package's default placement.
                packageWidget = availableUIPacks.Find(x => x.ShopPlacement == shopPackage.Description.DefaultShopPlacement);
            }

            if (packageWidget == null)
            {
                return;
            }

            packBuilder.Build(shopPackage, packageWidget);
            shopPackages.Add(shopPackage);
        }

        /// <summary>
        /// Counts only AdOffer-placed widgets, in list order. With placements [Other, AdOffer,
        /// AdOffer] and OfferIndex 1, the third widget is returned; an index past the last AdOffer
        /// widget gives null.
        /// </summary>
        private ShopPackElement GetAdOfferPack(AdOffer offer)
        {
            var index = 0;
            foreach (var widget in availableUIPacks)
            {
                if (widget.ShopPlacement != EShopPlacement.AdOffer)
                {
                    continue;
                }

                if (index == offer.OfferIndex)
                {
                    return widget;
                }

                index++;
            }

            return null;
        }
    }
}
