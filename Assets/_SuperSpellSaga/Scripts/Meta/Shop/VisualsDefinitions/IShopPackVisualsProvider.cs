using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.VisualsDefinitions
{
    /// <summary>
    /// Fills a shop tile's item visuals for one kind of package context.
    /// </summary>
    public interface IShopPackVisualsProvider
    {
        void Setup(IShopPackageContext context, ShopPackElement element);
    }
}
