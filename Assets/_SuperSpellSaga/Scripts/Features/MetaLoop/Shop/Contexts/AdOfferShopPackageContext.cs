/*
 * Shop package context asset that carries one ad offer; the private constructor leaves its
 * creation to Unity's asset tools rather than new.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Ads;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts
{
    [CreateAssetMenu(fileName = "ShopPackage", menuName = "SuperSpellSaga/Shop/Context/AdOffer Package")]
    public class AdOfferShopPackageContext : AShopPackageContext
    {
        public AdOffer Offer;

        private AdOfferShopPackageContext()
        {
        }
    }
}
