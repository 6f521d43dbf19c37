using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    /// <summary>
    /// An offer in the shop: what kind it is, its state (lock, stock, timers), its cost, its
    /// description and the context its widgets are built from.
    /// </summary>
    public interface IShopPackage
    {
        IShopPackageTypeContext TypeContext { get; }

        ShopPackageState State { get; }

        ShopPackageCost Cost { get; }

        ShopPackageDescription Description { get; }

        IShopPackageContext Context { get; }
    }
}
