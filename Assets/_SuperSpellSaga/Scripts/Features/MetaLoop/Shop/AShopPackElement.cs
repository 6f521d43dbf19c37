/*
 * Base widget for one shop pack: it keeps the package it shows and a placement that defaults to
 * Other. Subclasses bind the package and carry out the purchase.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public abstract class AShopPackElement : AWidget
    {
        public IShopPackage ShopPackage { get; protected set; }
        public EShopPlacement ShopPlacement { get; set; } = EShopPlacement.Other;

        public abstract void SetShopPackage(IShopPackage shopPackage);
        protected abstract void Buy();
    }
}
